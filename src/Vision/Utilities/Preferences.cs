/*
 * Holds the magnifier's persisted user choices as one shared instance, which the static
 * constructor creates; the private constructor prevents other copies. Each property reads and
 * writes a named entry through the base indexer, and each cast needs the stored value to have
 * exactly the property's type. The defaults are: not yet played, Medium diameter, NormalVision
 * lens, tracking on and zoom 2.0.
 */
using TalvaVel.Common.Utilities;
using System.Configuration;

namespace TalvaVel.Vision.Utilities
{
    internal class Preferences : PreferencesBase
    {
        #region Public static properties

        public static Preferences Instance { get; }

        #endregion

        #region C'tors and dtor

        static Preferences()
        {
            Preferences.Instance = new Preferences();
        }

        private Preferences()
        {
            // Intentionally blank
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Becomes true only after the first start has been recorded.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool AppPlayed
        {
            get => (bool)this["AppPlayed"];
            set => this["AppPlayed"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("Medium")]
        public Diameter Diameter
        {
            get => (Diameter)this["Diameter"];
            set => this["Diameter"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("NormalVision")]
        public Lenses Lens
        {
            get => (Lenses)this["Lens"];
            set => this["Lens"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool Tracking
        {
            get => (bool)this["Tracking"];
            set => this["Tracking"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("2.0")]
        public float Zoom
        {
            get => (float)this["Zoom"];
            set => this["Zoom"] = value;
        }

        #endregion
    }
}
