/*
 * Wraps a native library loaded from a path. It resolves the library's exports by name on every
 * call and turns a negative return code into an InvalidOperationException. The constructor loads
 * the module and ties disposal to process exit and domain unload, so Disable runs and the module
 * is released even if the owner never disposes it. Enable gives consent and then starts with the
 * stored key, Disable stops the feature, and Id reads the identifier with a size query followed by
 * a read.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TalvaVel.Common.Utilities
{
    /// <summary>
    /// Addon is a wrapper around C API intended primarily for the components of the suite.
    /// </summary>
    internal class Addon : IDisposable
    {
        #region C'tors and dtor

        public Addon(string path, string key)
        {
            this._key = key;

            this._module = new Module(path);

            // Subscription happens only after the module loads, so a load failure leaves no exit
            // handlers pointing at this object.
            this.Subscribe();
        }

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // The handlers go first so the process-wide events stop referencing this
                    // object. Quit then calls the stop export while the module is still loaded,
                    // and only after that is the module released.
                    this.Unsubscribe();

                    this.Quit();

                    this._module.Dispose();
                }

                this._disposed = true;
            }
        }

        #endregion

        #region Public properties

        public string Id
        {
            get
            {
                // Id is not cached: each read resolves the export and calls it twice.
                var identify = this._module.FindFunction<IdentifyDelegate>("talvavel_identify");

                UIntPtr size = UIntPtr.Zero;

                // Request size

                if (identify(null!, ref size) < 0 || size == UIntPtr.Zero)
                {
                    throw new InvalidOperationException("Identify failed");
                }

                // The reported size becomes the buffer capacity, and that capacity goes back as
                // the writable size, so a reported 37 gives a 37-character buffer and a size of
                // 37.
                StringBuilder buffer = new StringBuilder((int)size.ToUInt32());

                size = new UIntPtr((uint)buffer.Capacity);

                // Request read

                if (identify(buffer, ref size) < 0 || size == UIntPtr.Zero)
                {
                    throw new InvalidOperationException("Identify failed");
                }

                return buffer.ToString();
            }
        }

        #endregion

        #region Public methods

        public void Enable()
        {
            var consent = this._module.FindFunction<ConsentDelegate>("talvavel_opt_in");

            // If consent fails, the start export is never resolved or called.
            if (consent() < 0)
            {
                throw new InvalidOperationException("Consent failed");
            }

            var start = this._module.FindFunction<StartDelegate>("talvavel_start");

            // Success needs both a non-negative return and a non-zero state.
            if (start(this._key, out int state) < 0 || state == 0)
            {
                throw new InvalidOperationException("Start failed");
            }
        }

        public void Disable()
        {
            var stop = this._module.FindFunction<StopDelegate>("talvavel_stop");

            if (stop() < 0)
            {
                throw new InvalidOperationException("Stop failed");
            }
        }

        #endregion

        #region Private methods

        private void Subscribe()
        {
            try
            {
                // Both events route to Dispose, and _disposed makes every call after the first do
                // nothing.
                AppDomain.CurrentDomain.ProcessExit += this.HandleExit;
                AppDomain.CurrentDomain.DomainUnload += this.HandleExit;
            }
            catch (Exception problem)
            {
                Logger.Warning(problem);
            }
        }

        private void Unsubscribe()
        {
            try
            {
                AppDomain.CurrentDomain.ProcessExit -= this.HandleExit;
                AppDomain.CurrentDomain.DomainUnload -= this.HandleExit;
            }
            catch (Exception problem)
            {
                Logger.Warning(problem);
            }
        }

        private void Quit()
        {
            try
            {
                // Stop failures are logged rather than thrown, so disposal still releases the
                // module.
                this.Disable();
            }
            catch (Exception problem)
            {
                Logger.Warning(problem);
            }
        }

        private void HandleExit(object? sender, EventArgs e)
        {
            this.Dispose();
        }

        #endregion

        #region Fields

        private readonly string _key;
        private readonly Module _module;
        /// <summary>
        /// Set once disposal has run, so later Dispose calls from an exit event or the owner do
        /// nothing.
        /// </summary>
        private bool _disposed;

        #endregion

        #region Unmanaged typedefs

        /// <summary>
        /// Consent to the collection feature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private delegate int ConsentDelegate();

        /// <summary>
        /// Request the identifier. Set the size to zero to request the size.
        /// </summary>
        /// <param name="buffer">The identifier buffer.</param>
        /// <param name="size">The identifier size.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private delegate int IdentifyDelegate(
            [In, Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder buffer,
            [In, Out, MarshalAs(UnmanagedType.SysUInt)] ref UIntPtr size
        );

        /// <summary>
        /// Start the collection feature.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="state">The state.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private delegate int StartDelegate(
            [MarshalAs(UnmanagedType.LPStr), In] string key,
            [MarshalAs(UnmanagedType.I4)] out int state
        );

        /// <summary>
        /// Stop the collection feature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private delegate int StopDelegate();

        #endregion
    }
}
