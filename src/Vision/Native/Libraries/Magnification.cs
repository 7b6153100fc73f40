/*
 * The Windows Magnification API (Magnification.dll): starting and stopping it, and setting a
 * magnifier window's colour effect, excluded windows, scale and source area.
 */
using System.Runtime.InteropServices;
using TalvaVel.Vision.Native.Magnification.Constants;
using TalvaVel.Vision.Native.Magnification.Types;
using TalvaVel.Vision.Native.WinDef.Types;

namespace TalvaVel.Vision.Native.Libraries
{
    /// <summary>
    /// Gives managed code the Magnification API entry points. Each returns the native BOOL as a C#
    /// bool, and because of SetLastError a false result can be followed by
    /// Marshal.GetLastWin32Error.
    /// </summary>
    internal static class Magnification
    {
        /// <summary>
        /// Every other call here needs this to have succeeded first.
        /// </summary>
        [DllImport("Magnification.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool MagInitialize();

        [DllImport("Magnification.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool MagUninitialize();

        /// <summary>
        /// Passing the struct by ref sends a pointer, and its transform array is marshalled inline
        /// as exactly 25 floats.
        /// </summary>
        [DllImport("Magnification.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool MagSetColorEffect(nint handle, ref MAGCOLOREFFECT effect);

        /// <summary>
        /// The count tells the API how many entries of windows to read, so it should not exceed the
        /// array's length.
        /// </summary>
        [DllImport("Magnification.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool MagSetWindowFilterList(nint handle, FILTERMODE mode, int count, nint[] windows);

        [DllImport("Magnification.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool MagSetWindowTransform(nint handle, ref MAGTRANSFORM transform);

        /// <summary>
        /// The source rectangle is passed by value, in screen pixels.
        /// </summary>
        [DllImport("Magnification.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool MagSetWindowSource(nint handle, RECT source);
    }
}
