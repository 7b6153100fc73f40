/*
 * Published before the service is switched. Enabled is the state before the switch, so true means
 * the service is about to be turned off; a handler that sets Cancel keeps the current state.
 */
namespace TalvaVel.Common.Messages
{
    internal class ServiceToggling
    {
        public ServiceToggling(bool enabled)
        {
            this.Enabled = enabled;
        }

        public bool Enabled { get; }

        public bool Cancel { get; set; }
    }
}
