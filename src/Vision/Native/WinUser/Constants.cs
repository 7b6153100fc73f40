/*
 * winuser.h values used with User32: the virtual screen's metrics, window styles, placement flags
 * and the layered, click-through extended style.
 */
using System;

namespace TalvaVel.Vision.Native.WinUser
{
    /// <summary>
    /// Groups the winuser.h enums that User32 imports through using static.
    /// </summary>
    internal class Constants
    {
        /// <summary>
        /// Indices 76 and 77 give the virtual screen's top-left corner, and 78 and 79 give its
        /// width and height across all monitors.
        /// </summary>
        public enum SystemMetrics
        {
            SM_XVIRTUALSCREEN = 76,
            SM_YVIRTUALSCREEN = 77,
            SM_CXVIRTUALSCREEN = 78,
            SM_CYVIRTUALSCREEN = 79
        }

        [Flags]
        public enum WindowStyles : uint
        {
            WS_CLIPCHILDREN = 0x02000000,
            WS_CLIPSIBLINGS = 0x04000000,
            WS_VISIBLE = 0x10000000,
            WS_CHILD = 0x40000000
        }

        /// <summary>
        /// WS_EX_LEFT is zero, so combining it adds no bit; it only names the default.
        /// </summary>
        [Flags]
        public enum WindowStylesEx : uint
        {
            WS_EX_LEFT = 0x00000000,
            WS_EX_TRANSPARENT = 0x00000020,
            WS_EX_LAYERED = 0x00080000
        }

        [Flags]
        public enum SetWindowPosFlags : uint
        {
            SWP_NOZORDER = 0x0004,
            SWP_NOACTIVATE = 0x0010
        }

        /// <summary>
        /// The negative index selects the extended style slot rather than a byte offset into the
        /// window's extra memory.
        /// </summary>
        public enum WindowLongIndexes
        {
            GWL_EXSTYLE = -20
        }

        /// <summary>
        /// The only flag declared, so alpha is the only attribute SetLayeredWindowAttributes
        /// applies here.
        /// </summary>
        [Flags]
        public enum LayeredWindowAttributes : uint
        {
            LWA_ALPHA = 0x00000002
        }
    }
}
