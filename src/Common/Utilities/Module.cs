/*
 * Loads a native library by name, looks up exported functions as typed delegates, and frees the
 * library on Dispose or finalization. Load and lookup failures throw an exception built from the
 * last Win32 error. Delegates from FindFunction call into the loaded library, so the Module must
 * stay undisposed while they are in use.
 */
using System;
using System.Runtime.InteropServices;

using TalvaVel.Common.Natives.Libraries;

namespace TalvaVel.Common.Utilities
{
    internal class Module : IDisposable
    {
        private bool _disposed;
        private readonly nint _handle = IntPtr.Zero;

        public Module(string name)
        {
            _handle = Kernel32.LoadLibrary(name);

            if (_handle == IntPtr.Zero)
            {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }
        }

        ~Module()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public TDelegate FindFunction<TDelegate>(string name) where TDelegate : Delegate
        {
            var address = Kernel32.GetProcAddress(_handle, name);

            if (address == IntPtr.Zero)
            {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }

            return Marshal.GetDelegateForFunctionPointer<TDelegate>(address);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The zero check also covers an object whose constructor threw, because its
                // finalizer still runs; the Dispose and finalizer paths both free the library.
                if (_handle != IntPtr.Zero)
                {
                    Kernel32.FreeLibrary(_handle);
                }

                _disposed = true;
            }
        }
    }
}
