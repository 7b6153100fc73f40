/*
 * Published when the main window is closed to the background. Silent carries whether the user
 * asked not to be told again, in which case no notice is shown; Silenced is what handlers leave
 * for the next close, and Product stores it.
 */
namespace TalvaVel.Common.Messages
{
    internal class ProductClosed
    {
        public ProductClosed(bool silent)
        {
            this.Silent = silent;
        }

        public bool Silent { get; }

        public bool Silenced { get; set; }
    }
}
