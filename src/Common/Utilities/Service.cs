/*
 * Controls an add-on built from a path and key, keeping its enabled flag in step with the add-on
 * and with user preferences, and announces changes through Publisher. Initiate creates the add-on
 * and must run before Enable or Disable, which throw otherwise. Each change publishes a
 * cancellable ServiceToggling message. Unless a handler cancels it, the code then switches the
 * add-on, updates the flag, records the change, publishes ServiceToggled and saves the preference.
 * Disposing the handle disposes the add-on and reports the service as off.
 */
using System;
using TalvaVel.Common.Messages;

namespace TalvaVel.Common.Utilities
{
    internal static class Service
    {
        private static IDisposable _instance;
        private static bool _enabled = false;
        private static Addon _addon;
        private static PreferencesBase _preferences;
        private static readonly object _guard = new ();

        public static IDisposable Initiate(string path, string key, PreferencesBase preferences)
        {
            lock (_guard)
            {
                // Disposing the previous handle runs Terminate, which disposes the old add-on
                // before Configure builds a new one.
                _instance?.Dispose();

                Configure(path, key, preferences);

                _instance = new Disposer(() => 
                {
                    Terminate();
                });

                return _instance;
            }
        }

        public static bool Enabled
        { 
            get => IsEnabled(); 
        }

        public static bool IsEnabled()
        {
            lock (_guard)
            {
                return _enabled;
            }
        }

        public static bool Enable()
        {
            lock (_guard)
            {
                if (_addon == null)
                {
                    // Also reached after a failed Configure, because a throwing Addon constructor
                    // leaves the field null.
                    throw new InvalidOperationException("The addon is not initialized.");
                }

                EnableAddon();

                // Returns true when the service is now on and false when a ServiceToggling handler
                // cancelled; an already enabled service returns true without publishing.
                return _enabled;
            }
        }

        public static bool Disable()
        {
            lock (_guard)
            {
                if (_addon == null)
                {
                    throw new InvalidOperationException("The addon is not initialized.");
                }

                DisableAddon();

                // Mirrors Enable: true means the service is now off.
                return !_enabled;
            }
        }

        public static string Identify()
        {
            lock (_guard)
            {
                string id = null;

                try
                {
                    if (_addon != null)
                    {
                        id = _addon.Id;
                    }
                }
                catch (Exception)
                {
                    // Yields null when no add-on exists and an empty string when reading Id
                    // throws; Logger treats both as no user.
                    id = string.Empty;
                }

                return id;
            }
        }

        public static bool Toggle()
        {
            lock (_guard)
            {
                // Returns true when the flip took effect and false when a handler cancelled it.
                return _enabled ? Disable() : Enable();
            }
        }

        private static void Configure(string path, string key, PreferencesBase preferences)
        {
            try
            {                
                _addon = new Addon(path, key);

                _preferences = preferences;

                // Null preferences, or ServiceEnabled false, start the add-on disabled; the
                // setting itself defaults to true.
                if (_preferences != null && _preferences.ServiceEnabled)
                {
                    _addon.Enable();
                }
                else
                {
                    _addon.Disable();
                }
                                
                _enabled = _preferences != null && _preferences.ServiceEnabled;

                OnToggled(new ServiceToggled(_enabled));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private static void Terminate()
        {
            lock (_guard)
            {
                _addon?.Dispose();
                _addon = null;
                _preferences = null;
                _enabled = false;

                OnToggled(new ServiceToggled(_enabled));
            }
        }

        private static void EnableAddon()
        {
            if (!_enabled)
            {
                var message = new ServiceToggling(_enabled)
                {
                    Cancel = false,
                };

                OnToggling(message);

                if (!message.Cancel)
                {
                    // The add-on is switched before the flag, so if Enable throws, the flag and
                    // the preference stay unchanged and the exception reaches the caller.
                    _addon.Enable();
                    _enabled = true;

                    Tracker.RecordServiceEnabled();

                    OnToggled(new ServiceToggled(_enabled));

                    if (_preferences != null)
                    {
                        _preferences.ServiceEnabled = true;
                    }
                }
            }
        }

        private static void DisableAddon()
        {
            if (_enabled)
            {
                // Recorded before the toggling message, so it is recorded even when a handler
                // cancels.
                Tracker.RecordServiceDisabling();

                var message = new ServiceToggling(_enabled)
                {
                    Cancel = false,
                };

                OnToggling(message);

                if (!message.Cancel)
                {
                    _addon.Disable();
                    _enabled = false;

                    Tracker.RecordServiceDisabled();

                    OnToggled(new ServiceToggled(_enabled));

                    if (_preferences != null)
                    {
                        _preferences.ServiceEnabled = false;
                    }
                }
            }
        }

        private static void OnToggling(ServiceToggling message)
        {
            Publisher<ServiceToggling>.Publish(message);
        }

        private static void OnToggled(ServiceToggled message)
        {
            Publisher<ServiceToggled>.Publish(message);
        }
    }
}
