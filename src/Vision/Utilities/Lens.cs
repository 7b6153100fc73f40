/*
 * Pairs a lens enum value with the title and description text shown for it; all three are fixed at
 * construction.
 */
namespace TalvaVel.Vision.Utilities
{
    internal class Lens
    {
        #region C'tors

        public Lens(Lenses value, string title, string description)
        {
            this.Value = value;
            this.Title = title;
            this.Description = description;
        }

        #endregion

        #region Properties

        public Lenses Value { get; }

        public string Title { get; }

        public string Description { get; }

        #endregion
    }
}
