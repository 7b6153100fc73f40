/*
 * Keeps the product's enabled and silenced state in memory under one lock, loads it from user
 * preferences and writes it back, and announces every change through Publisher messages. Initiate
 * attaches the preferences; until then, toggles change only memory. Close and Quit publish
 * messages whose fields handlers may change, and the code reads those fields back afterwards,
 * which works because Publisher calls handlers synchronously.
 */
using System;
using System.Windows;

using TalvaVel.Common.Messages;

namespace TalvaVel.Common.Utilities
{
    internal static class Product
    {
        private static IDisposable _instance;
        private static PreferencesBase _preferences;
        private static bool _silenced = false;
        private static bool _enabled = true;
        private static readonly object _guard = new();

        /// <summary>
        /// Runs once, on the first use of any Product member, so the start is recorded before
        /// anything else here.
        /// </summary>
        static Product()
        {
            Tracker.RecordProductStarted();
        }

        public static IDisposable Initiate(PreferencesBase preferences)
        {
            lock (_guard)
            {
                // Disposing the previous handle runs Terminate, which detaches the old preferences
                // before Configure attaches the new ones; the lock is re-entrant, so this nested
                // call does not block.
                _instance?.Dispose();

                Configure(preferences);

                // Disposing the returned handle only detaches preferences; the in-memory enabled
                // and silenced values keep their last state.
                _instance = new Disposer(() => 
                {
                    Terminate();
                });

                Tracker.RecordProductInitiated();

                return _instance;
            }
        }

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

        public static bool IsEnabled()
        {
            lock (_guard)
            {
                return _enabled;
            }
        }

        public static void Enable()
        {
            lock (_guard)
            {
                // An already enabled product records and publishes nothing; otherwise the order is
                // tracker, message, then preferences, whose setter saves at once.
                if (!_enabled)
                {
                    _enabled = true;

                    Tracker.RecordProductEnabled();

                    OnToggled(new ProductToggled(_enabled));

                    if (_preferences != null)
                    {
                        _preferences.ProductEnabled = _enabled;
                    }
                }
            }
        }

        public static void Disable()
        {
            lock (_guard)
            {
                if (_enabled)
                {
                    _enabled = false;

                    Tracker.RecordProductDisabled();

                    OnToggled(new ProductToggled(_enabled));

                    if (_preferences != null)
                    {
                        _preferences.ProductEnabled = _enabled;
                    }
                }
            }
        }

        public static void Toggle()
        {
            lock (_guard)
            {
                // Disable and Enable take the lock again re-entrantly, so the check and the flip
                // happen as one step.
                if (_enabled)
                {
                    Disable();
                    return;
                }

                Enable();
            }
        }

        public static void Open()
        {
            Tracker.RecordProductOpened();

            OnOpened(new ProductOpened());
        }

        public static void Close()
        {
            lock (_guard)
            {
                // ProductClosed starts out carrying the current silenced flag; the value handlers
                // leave in Silenced becomes the new stored state.
                Tracker.RecordProductClosed(_silenced);

                var message = new ProductClosed(_silenced)
                {
                    Silenced = _silenced,
                };

                OnClosed(message);

                _silenced = message.Silenced;

                // Silencing is recorded only when handlers left Silenced set and the message's
                // Silent property is false.
                if (_silenced && !message.Silent)
                {
                    Tracker.RecordProductSilenced();
                }

                if (_preferences != null)
                {
                    _preferences.ProductSilenced = _silenced;
                }
            }
        }

        public static void Quit()
        {
            Tracker.RecordProductQuitting();

            var message = new ProductQuitting
            {
                Cancel = false,
            };

            OnQuitting(message);

            // Any ProductQuitting handler that sets Cancel stops the quit before ProductQuitted is
            // sent; otherwise the WPF application shuts down, which needs Application.Current to
            // exist.
            if (!message.Cancel)
            {
                Tracker.RecordProductQuitted();

                OnQuitted(new ProductQuitted());

                Application.Current.Shutdown();
            }
        }

        private static void Configure(PreferencesBase preferences)
        {
            try
            {
                _preferences = preferences;

                if (_preferences != null)
                {
                    _silenced = _preferences.ProductSilenced;
                    _enabled = _preferences.ProductEnabled;
                }

                // Publishes the loaded state even when it is unchanged, so subscribers learn the
                // starting value; with null preferences, it publishes the in-memory value.
                OnToggled(new ProductToggled(_enabled));
            }
            catch (Exception ex)
            {
                // Errors while reading preferences are logged and swallowed, so Initiate still
                // returns a handle.
                Logger.Error(ex);
            }
        }

        private static void Terminate()
        {
            lock (_guard)
            {
                _preferences = null;
            }
        }

        private static void OnOpened(ProductOpened message)
        {
            Publisher<ProductOpened>.Publish(message);
        }

        private static void OnClosed(ProductClosed message)
        {
            Publisher<ProductClosed>.Publish(message);
        }

        private static void OnQuitted(ProductQuitted message)
        {
            Publisher<ProductQuitted>.Publish(message);
        }

        private static void OnQuitting(ProductQuitting message)
        {
            Publisher<ProductQuitting>.Publish(message);
        }

        private static void OnToggled(ProductToggled message)
        {
            Publisher<ProductToggled>.Publish(message);
        }
    }
}
