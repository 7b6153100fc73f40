/*
 * Wraps the Windows Magnification API. Initiate starts the library and returns an object whose
 * disposal callback uninitialises it. The other methods configure a magnifier control window by
 * handle, so Initiate should come before them.
 */
using TalvaVel.Common.Utilities;
using TalvaVel.Vision.Native.Libraries;
using TalvaVel.Vision.Native.Magnification.Types;
using TalvaVel.Vision.Native.WinDef.Types;
using System;

namespace TalvaVel.Vision.Utilities
{
    internal static class Magnifier
    {
        #region Public static methods

        public static IDisposable Initiate()
        {
            // Any earlier handle is disposed first, so a second Initiate uninitialises before it
            // initialises again; if that runs Terminate, the same thread re-enters the lock, which
            // Monitor allows.
            lock (_guard)
            {
                _instance?.Dispose();
                _instance = null;

                Magnification.MagInitialize();

                _instance = new Disposer(() =>
                {
                    Terminate();
                });

                return _instance;
            }
        }

        public static void ColorWindow(nint handle, Scheme scheme)
        {
            if (scheme is null)
            {
                throw new ArgumentNullException(nameof(scheme));
            }

            MAGCOLOREFFECT color = new MAGCOLOREFFECT
            {
                transform = scheme.Data
            };

            Magnification.MagSetColorEffect(handle, ref color);
        }

        /// <summary>
        /// The array length supplies the count, and the listed windows are left out of what the
        /// magnifier control shows.
        /// </summary>
        public static void ExcludeWindow(nint handle, nint[] windows)
        {
            if (windows is null)
            {
                throw new ArgumentNullException(nameof(windows));
            }

            Magnification.MagSetWindowFilterList(handle, Native.Magnification.Constants.FILTERMODE.EXCLUDE, windows.Length, windows);
        }

        public static void MagnifyWindow(nint handle, float magnification)
        {
            // Scales x and y by the factor and keeps the homogeneous term at 1; all other fields
            // stay zero, so 2.0 doubles both axes with no offset.
            MAGTRANSFORM scale = new MAGTRANSFORM
            {
                m00 = magnification,
                m11 = magnification,
                m22 = 1.0f
            };

            Magnification.MagSetWindowTransform(handle, ref scale);
        }

        public static void SourceWindow(nint handle, Rectangle rectangle)
        {
            // Converts size to edges: X 100, Y 50, Width 200 and Height 100 give right 300 and
            // bottom 150.
            RECT region = new RECT
            {
                left = rectangle.X,
                top = rectangle.Y,
                right = rectangle.X + rectangle.Width,
                bottom = rectangle.Y + rectangle.Height
            };

            Magnification.MagSetWindowSource(handle, region);
        }

        #endregion

        #region Private static methods

        private static void Terminate()
        {
            lock (_guard)
            {
                Magnification.MagUninitialize();
            }
        }

        #endregion

        #region Private static fields

        private static readonly object _guard = new object();
        private static IDisposable? _instance;

        #endregion
    }
}
