/*
 * Sends exceptions and messages to Sentry once Initiate has set up the SDK, adding machine details
 * and, when available, the add-on's id as the user. Every report runs under one lock and swallows
 * its own failures, so logging never throws back into the catch blocks that call it. Debug calls
 * are accepted and discarded; Info and higher levels are sent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using TalvaVel.Common.Exceptions;
using TalvaVel.Common.Security;
using Sentry;

namespace TalvaVel.Common.Utilities
{
    internal static class Logger
    {
        private static IDisposable _instance;
        private static readonly object _guard = new();

        public static IDisposable Initiate(string dsn, float rate)
        {
            lock (_guard)
            {
                // Disposing the previous handle closes the earlier SDK instance before a new one
                // starts.
                _instance?.Dispose();

                var sentry = Configure(dsn, rate);

                _instance = new Disposer(() => 
                {
                    sentry.Dispose();
                });

                return _instance;
            }
        }

        public static void Debug(Exception exception)
        {
        }

        public static void Debug(string message)
        {
        }

        public static void Info(Exception exception)
        {
            Log(SentryLevel.Info, exception);
        }

        public static void Info(string message)
        {
            Log(SentryLevel.Info, message);
        }

        public static void Warning(Exception exception)
        {
            Log(SentryLevel.Warning, exception);
        }

        public static void Warning(string message)
        {
            Log(SentryLevel.Warning, message);
        }

        public static void Error(Exception exception)
        {
            Log(SentryLevel.Error, exception);
        }

        public static void Error(string message)
        {
            Log(SentryLevel.Error, message);
        }

        public static void Fatal(Exception exception)
        {
            Log(SentryLevel.Fatal, exception);
        }

        public static void Fatal(string message)
        {
            Log(SentryLevel.Fatal, message);
        }

        private static IDisposable Configure(string dsn, float rate)
        {
            var sentry = SentrySdk.Init(options => 
            {
                options.Dsn = dsn;
                options.AutoSessionTracking = true;
                // SampleRate is the fraction of events sent, so a rate of 0.25 sends about one
                // event in four.
                options.SampleRate = rate;
            });

            SentrySdk.ConfigureScope((scope) =>
            {
                // Sets the shared scope level to Fatal; exception and message reports replace it
                // with their own level in the per-event scope.
                scope.Level = SentryLevel.Fatal;
            });

            return sentry;
        }

        private static void Log(SentryLevel level, Exception exception)
        {
            lock (_guard)
            {
                try
                {
                    // LocalException instances are never sent.
                    if (exception is LocalException)
                    {
                        return;
                    }

                    SentrySdk.CaptureException(exception, scope =>
                    {
                        scope.Level = level;                        

                        Enrich(scope);
                        // Service.Identify takes the Service lock while this lock is held, so a
                        // report with a user id holds the Logger lock and then the Service lock.
                        Identify(scope);
                    });
                }
                catch (Exception)
                {
                }
            }
        }

        private static void Log(SentryLevel level, string message)
        {
            lock (_guard)
            {
                try
                {
                    // Messages also set their level on the per-event scope, which would
                    // otherwise carry the shared Fatal level over the one passed as an argument.
                    SentrySdk.CaptureMessage(message, scope =>
                    {
                        scope.Level = level;

                        Enrich(scope);
                        Identify(scope);
                    }, level);
                }
                catch (Exception)
                {
                }
            }
        }

        private static void Identify(Scope scope)
        {
            var id = Service.Identify();

            if (!string.IsNullOrEmpty(id))
            {
                scope.User = new SentryUser
                {
                    Id = id
                };
            }
        }

        private static void Enrich(Scope scope)
        {
            scope.SetExtra("OS Architecture", RuntimeInformation.OSArchitecture.ToString());
            scope.SetExtra("Process Architecture", RuntimeInformation.ProcessArchitecture.ToString());
            scope.SetExtra("Antispyware", Format(Center.FindAllAntispywares()));
            scope.SetExtra("Antivirus", Format(Center.FindAllAntiviruses()));
            scope.SetExtra("Firewall", Format(Center.FindAllFirewalls()));
        }

        private static string Format(List<Solution> list)
        {
            // Two solutions whose ToString gives a and b produce "[a,b]". An empty list yields
            // "[]", because the length check skips removing a trailing comma when none was added.
            var text = "[";

            foreach (var solution in list)
            {
                text += solution.ToString() + ",";
            }

            if (text.Length > 1)
            {
                text = text.Remove(text.Length - 1);
            }

            text += "]";

            return text;
        }
    }
}
