/*
 * Published after the service has been switched on or off; Enabled is the new state.
 */
namespace TalvaVel.Common.Messages
{
    internal class ServiceToggled
    {
        public ServiceToggled(bool enabled)
        {
            this.Enabled = enabled;
        }

        public bool Enabled { get; }
    }
}
