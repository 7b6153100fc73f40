/*
 * Stores per-user settings through ApplicationSettingsBase and writes each changed value to disk
 * at once. The constructor carries settings over from an earlier version when no per-user file
 * exists yet, deletes a file that fails to parse as XML, and saves in every case. Save never
 * throws: failures become warnings, so every setter write is best-effort.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml;

namespace TalvaVel.Common.Utilities
{
    internal class PreferencesBase : ApplicationSettingsBase
    {
        protected PreferencesBase()
        {
            try
            {
                // A missing per-user file means nothing has been stored for this version yet, so
                // Upgrade copies values from a previous version's file when one exists.
                if (!ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).HasFile)
                {
                    Upgrade();
                }
            }
            catch (ConfigurationErrorsException ex)
            {
                Logger.Warning(ex);

                // Only XML parse failures delete the file named in the exception; other
                // configuration errors keep the file and are only logged.
                if (ex.InnerException is XmlException)
                {
                    File.Delete(ex.Filename);
                }
            }
            finally
            {
                // Runs after both the normal path and the caught error, so a file is written even
                // after deletion.
                Save();
            }
        }

        public sealed override void Save()
        {
            try
            {
                base.Save();
            }
            catch (Exception ex)
            {
                Logger.Warning(ex);
            }
        }

        public sealed override void Upgrade()
        {
            base.Upgrade();
        }

        public override object this[string propertyName]
        {
            get => base[propertyName];

            set
            {
                // Equal values are skipped: assigning true to a setting that is already true
                // neither changes it nor writes the file, since Equals compares the boxed values.
                if (!Equals(base[propertyName], value))
                {
                    base[propertyName] = value;
                    // Saving on every change means Product, Service and Launcher writes persist
                    // immediately without a separate save call.
                    Save();
                }
            }
        }

        /// <summary>
        /// Used when no stored value exists, so the product starts enabled.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ProductEnabled
        {
            get => (bool)this["ProductEnabled"];

            set => this["ProductEnabled"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ProductSilenced
        {
            get => (bool)this["ProductSilenced"];

            set => this["ProductSilenced"] = value;
        }

        /// <summary>
        /// Set by Launcher after its first-run write to the Run key, so that write happens once per
        /// user.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool StartupInitiated
        {
            get => (bool)this["StartupInitiated"];

            set => this["StartupInitiated"] = value;
        }

        /// <summary>
        /// The service also defaults to enabled, though Service treats null preferences as
        /// disabled.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ServiceEnabled
        {
            get => (bool)this["ServiceEnabled"];

            set => this["ServiceEnabled"] = value;
        }

        /// <summary>
        /// The Tracker-prefixed flags follow the same pattern: they default to false and save on
        /// change.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TrackerLauncherDisabled
        {
            get => (bool)this["TrackerLauncherDisabled"];

            set => this["TrackerLauncherDisabled"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TrackerLauncherEnabled
        {
            get => (bool)this["TrackerLauncherEnabled"];

            set => this["TrackerLauncherEnabled"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TrackerProductClosed
        {
            get => (bool)this["TrackerProductClosed"];

            set => this["TrackerProductClosed"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TrackerProductDisabled
        {
            get => (bool)this["TrackerProductDisabled"];

            set => this["TrackerProductDisabled"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TrackerProductEnabled
        {
            get => (bool)this["TrackerProductEnabled"];

            set => this["TrackerProductEnabled"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TrackerProductInitiated
        {
            get => (bool)this["TrackerProductInitiated"];

            set => this["TrackerProductInitiated"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TrackerProductOpened
        {
            get => (bool)this["TrackerProductOpened"];

            set => this["TrackerProductOpened"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TrackerProductQuitted
        {
            get => (bool)this["TrackerProductQuitted"];

            set => this["TrackerProductQuitted"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TrackerProductReturned
        {
            get => (bool)this["TrackerProductReturned"];

            set => this["TrackerProductReturned"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TrackerProductStarted
        {
            get => (bool)this["TrackerProductStarted"];

            set => this["TrackerProductStarted"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TrackerServiceDisabled
        {
            get => (bool)this["TrackerServiceDisabled"];

            set => this["TrackerServiceDisabled"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TrackerServiceEnabled
        {
            get => (bool)this["TrackerServiceEnabled"];

            set => this["TrackerServiceEnabled"] = value;
        }
    }
}
