/*
 * A plain data bag whose values Supervisor copies at construction; AppId names the single-instance
 * mutex. LoggerRate defaults to 0.15, and every other property stays unset until assigned.
 */
using TalvaVel.Common.Utilities;

namespace TalvaVel.Common
{
    internal class Settings
    {
        public string? AppId
        {
            get; set;
        }

        public string? AppName { get; set; }

        public PreferencesBase? AppPreferences
        {
            get; set;
        }

        public string LoggerDsn
        {
            get; set;
        }

        public float LoggerRate { get; set; } = 0.15f;

        public string ServiceKey
        {
            get; set;
        }

        public string TrackerKey
        {
            get; set;
        }

        public string TrackerUrl { get; set; }
    }
}
