/*
 * A mutable integer rectangle, stored as its top-left corner plus width and height.
 */
namespace TalvaVel.Vision.Utilities
{
    internal class Rectangle
    {
        #region Public properties

        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        #endregion
    }
}
