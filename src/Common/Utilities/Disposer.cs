/*
 * Wraps a callback as an IDisposable handle; Interlocked.Exchange lets the callback run on the
 * first Dispose only, so later or concurrent calls from any thread do nothing. With no finalizer,
 * the disposing false path is reachable only from subclasses.
 */
using System;
using System.Threading;

namespace TalvaVel.Common.Utilities
{
    internal class Disposer : IDisposable
    {
        private readonly Action _action;
        private int _disposed;

        public Disposer(Action action)
        {
            _action = action;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (Interlocked.Exchange(ref _disposed, 1) == 0)
            {
                if (disposing)
                {
                    _action();
                }
            }
        }
    }
}
