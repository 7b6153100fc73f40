/*
 * The user32.dll functions the magnifier uses: the cursor position, the virtual screen's metrics,
 * creating, placing and destroying the native magnifier window, and the extended style that lets
 * clicks pass through the window while it follows the cursor.
 */
using System.Runtime.InteropServices;
using TalvaVel.Vision.Native.WinDef.Types;
using static TalvaVel.Vision.Native.WinUser.Constants;

namespace TalvaVel.Vision.Native.Libraries
{
    /// <summary>
    /// Collects the user32.dll imports under one static class. The WinUser constants type each
    /// argument, so only the listed flag values can be passed without a cast.
    /// </summary>
    internal static class User32
    {
        /// <summary>
        /// The point comes back in screen pixels, and false means the position could not be read.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(out POINT point);

        /// <summary>
        /// There is no SetLastError here because GetSystemMetrics reports failure only by returning
        /// 0.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(SystemMetrics index);

        /// <summary>
        /// CharSet.Unicode binds the wide-character entry point and marshals both strings as
        /// UTF-16. A zero handle means the window was not created.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern nint CreateWindowEx(
            WindowStylesEx exStyle,
            string className,
            string windowName,
            WindowStyles style,
            int x,
            int y,
            int width,
            int height,
            nint parent,
            nint menu,
            nint instance,
            nint param);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyWindow(nint handle);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPos(nint handle, nint insertAfter, int x, int y, int width, int height, SetWindowPosFlags flags);

        /// <summary>
        /// The result is typed as WindowStylesEx so that callers can combine it with flags
        /// directly.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern WindowStylesEx GetWindowLong(nint handle, WindowLongIndexes index);

        /// <summary>
        /// Returns the previous value of the slot, not the new one.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern WindowStylesEx SetWindowLong(nint handle, WindowLongIndexes index, WindowStylesEx value);

        /// <summary>
        /// With only LWA_ALPHA set, key is ignored and alpha applies to the whole window; 255
        /// leaves it fully opaque.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetLayeredWindowAttributes(nint handle, uint key, byte alpha, LayeredWindowAttributes flags);
    }
}
