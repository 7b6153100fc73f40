/*
 * Registers the application to start with Windows through the current user's Run key in the 64-bit
 * registry view. The value name is the entry assembly's name and the data is its file location.
 * Initiate turns this on once per user on first run and then reports the actual state. Enable and
 * Disable change it on request and let registry errors reach the caller. Each change is recorded
 * and published as a LauncherToggled message.
 */
using System;
using System.Reflection;
using Microsoft.Win32;

using TalvaVel.Common.Messages;

namespace TalvaVel.Common.Utilities
{
    internal static class Launcher
    {
        private static readonly object _guard = new ();
        private static readonly string _subkey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        private static readonly string _name = Assembly.GetEntryAssembly().GetName().Name;
        private static readonly string _data = Assembly.GetEntryAssembly().Location;

        public static bool Enabled
        {
            get => IsEnabled();

            set
            {
                if (value)
                {
                    Enable();
                    return;
                }

                Disable();
            }
        }

        public static void Initiate(PreferencesBase preferences)
        {
            lock (_guard)
            {
                try
                {
                    // The StartupInitiated flag makes the first-run write happen only once, so a
                    // later Disable is not undone on the next start.
                    if (preferences != null && !preferences.StartupInitiated)
                    {
                        using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                        using var runKey = baseKey.OpenSubKey(_subkey, true);

                        if (runKey == null)
                        {
                            throw new Exception("The registry key does not exist.");
                        }

                        runKey.SetValue(_name, _data);

                        preferences.StartupInitiated = true;
                    }

                    // Publishes the state read back from the registry, which also covers users
                    // whose flag was already set.
                    OnToggled(new LauncherToggled(IsEnabled()));
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        public static void Enable()
        {
            lock (_guard)
            {
                using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                using var runKey = baseKey.OpenSubKey(_subkey, true);

                if (runKey == null)
                {
                    // Unlike in Initiate, errors here are not caught and reach the caller.
                    throw new Exception("The registry key does not exist.");
                }

                runKey.SetValue(_name, _data);

                Tracker.RecordLauncherEnabled();

                OnToggled(new LauncherToggled(true));
            }
        }

        public static void Disable()
        {
            lock (_guard)
            {
                using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                using var runKey = baseKey.OpenSubKey(_subkey, true);
                
                // Passing false tolerates a missing value and the null check tolerates a missing
                // key, so disabling twice does not throw.
                runKey?.DeleteValue(_name, false);

                Tracker.RecordLauncherDisabled();

                OnToggled(new LauncherToggled(false));
            }
        }

        public static bool IsEnabled()
        {
            lock (_guard)
            {
                using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                using var runKey = baseKey.OpenSubKey(_subkey, false);

                var data = runKey?.GetValue(_name)?.ToString();

                // Requires an exact, case-sensitive match with this executable's path, so an entry
                // that points to the program in another folder counts as disabled.
                return _data == data;
            }
        }

        private static void OnToggled(LauncherToggled message)
        {
            Publisher<LauncherToggled>.Publish(message);
        }
    }
}
