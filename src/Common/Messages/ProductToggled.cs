/*
 * Published after the product has been switched on or off; Enabled is the new state.
 */
namespace TalvaVel.Common.Messages
{
    internal class ProductToggled
    {
        public ProductToggled(bool enabled)
        {
            this.Enabled = enabled;
        }

        public bool Enabled { get; }
    }
}
