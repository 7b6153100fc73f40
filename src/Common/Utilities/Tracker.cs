/*
 * Records usage events by posting a form with the product key and the event name to the tracking
 * address, each in the background, so a slow or failing server never holds up the caller; failures
 * are logged and never thrown. Until Initiate runs, and after its handle is disposed, events are
 * dropped. An event with a Tracker-prefixed flag in the preferences also sends "<Event>First" the
 * first time it happens and sets the flag, as BodyComponent does for AppPlayed. The first start
 * after the first one also sends ProductReturned, once.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalvaVel.Common.Utilities
{
    internal static class Tracker
    {
        private static IDisposable _instance;
        private static string _key;
        private static string _url;
        private static PreferencesBase _preferences;
        private static readonly object _guard = new();

        public static IDisposable Initiate(string key, string url, PreferencesBase preferences)
        {
            lock (_guard)
            {
                _instance?.Dispose();

                _key = key;
                _url = url;
                _preferences = preferences;

                try
                {
                    // A start has been recorded before, so this one is the user coming back; like every
                    // other event, it is neither sent nor flagged without an address.
                    if (_url != null && _preferences != null && _preferences.TrackerProductStarted && !_preferences.TrackerProductReturned)
                    {
                        _preferences.TrackerProductReturned = true;

                        Send("ProductReturned");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }

                _instance = new Disposer(() =>
                {
                    Terminate();
                });

                return _instance;
            }
        }

        public static void RecordCustomEvent(string name)
        {
            Record(name);
        }

        public static void RecordLauncherDisabled()
        {
            Record("LauncherDisabled");
        }

        public static void RecordLauncherEnabled()
        {
            Record("LauncherEnabled");
        }

        public static void RecordProductClosed(bool silenced)
        {
            Record("ProductClosed", new KeyValuePair<string, string>("silenced", silenced.ToString()));
        }

        public static void RecordProductDisabled()
        {
            Record("ProductDisabled");
        }

        public static void RecordProductEnabled()
        {
            Record("ProductEnabled");
        }

        public static void RecordProductInitiated()
        {
            Record("ProductInitiated");
        }

        public static void RecordProductOpened()
        {
            Record("ProductOpened");
        }

        public static void RecordProductQuitted()
        {
            Record("ProductQuitted");
        }

        public static void RecordProductQuitting()
        {
            Record("ProductQuitting");
        }

        public static void RecordProductSilenced()
        {
            Record("ProductSilenced");
        }

        public static void RecordProductStarted()
        {
            Record("ProductStarted");
        }

        public static void RecordServiceDisabled()
        {
            Record("ServiceDisabled");
        }

        public static void RecordServiceDisabling()
        {
            Record("ServiceDisabling");
        }

        public static void RecordServiceEnabled()
        {
            Record("ServiceEnabled");
        }

        private static void Record(string name, params KeyValuePair<string, string>[] fields)
        {
            lock (_guard)
            {
                try
                {
                    if (_url == null)
                    {
                        return;
                    }

                    // Only events that PreferencesBase keeps a flag for, such as ProductOpened,
                    // have a first time; the flag is set before sending, so it is sent once.
                    var flag = "Tracker" + name;

                    if (_preferences != null && _preferences.Properties[flag] != null && !(bool)_preferences[flag])
                    {
                        _preferences[flag] = true;

                        Send(name + "First", fields);
                    }

                    Send(name, fields);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        private static void Send(string name, params KeyValuePair<string, string>[] fields)
        {
            var url = _url;
            var form = new List<KeyValuePair<string, string>>
            {
                new("key", _key),
                new("event", name),
            };

            form.AddRange(fields);

            Task.Run(async () =>
            {
                try
                {
                    using var client = Provider.Provide();
                    using var content = new FormUrlEncodedContent(form);
                    using var response = await client.PostAsync(url, content).ConfigureAwait(false);

                    response.EnsureSuccessStatusCode();
                }
                catch (Exception ex)
                {
                    Logger.Warning(ex);
                }
            });
        }

        private static void Terminate()
        {
            lock (_guard)
            {
                _key = null;
                _url = null;
                _preferences = null;
            }
        }
    }
}
