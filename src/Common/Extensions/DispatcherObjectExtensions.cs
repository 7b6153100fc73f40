/*
 * Runs work on the thread that owns a WPF object. Sync and Dispatch wait for the work to finish,
 * Sync also returning its result; Post only queues it. On the owning thread, Sync and Dispatch run
 * the work at once.
 */
using System;
using System.Windows.Threading;

namespace TalvaVel.Common.Extensions
{
    internal static class DispatcherObjectExtensions
    {
        public static T Sync<T>(this DispatcherObject target, Func<T> action)
        {
            return target.Dispatcher.Invoke(action);
        }

        public static void Dispatch(this DispatcherObject target, Action action)
        {
            target.Dispatcher.Invoke(action);
        }

        public static void Post(this DispatcherObject target, Action action)
        {
            target.Dispatcher.BeginInvoke(action);
        }
    }
}
