/*
 * Delivers messages of one type to handlers synchronously on the caller's thread; each closed type
 * T has its own static handler list and lock. Publish walks a copy of the list, so a handler may
 * subscribe or unsubscribe during delivery, and the change applies from the next message. An
 * exception from one handler is logged and does not stop the others.
 */
using System;
using System.Collections.Generic;

namespace TalvaVel.Common.Utilities
{
    internal static class Publisher<T>
    {
        private static readonly List<Action<T>> _subscribers = new();
        private static readonly object _guard = new();

        public static void Subscribe(Action<T> handler)
        {
            lock (_guard)
            {
                _subscribers.Add(handler);
            }
        }

        public static void Unsubscribe(Action<T> handler)
        {
            lock (_guard)
            {
                _subscribers.Remove(handler);
            }
        }               

        public static void Publish(T message)
        {
            lock (_guard)
            {
                foreach (var subscriber in new List<Action<T>>(_subscribers))
                {
                    try
                    {
                        subscriber(message);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                }
            }
        }
    }
}
