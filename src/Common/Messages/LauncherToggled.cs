/*
 * Published after starting with Windows has been switched on or off; Enabled is the new state.
 */
namespace TalvaVel.Common.Messages
{
    internal class LauncherToggled
    {
        public LauncherToggled(bool enabled)
        {
            this.Enabled = enabled;
        }

        public bool Enabled { get; }
    }
}
