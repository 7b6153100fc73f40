/*
 * Windows' basic geometry structures: a rectangle by its edges and a point, in screen pixels.
 */
using System.Runtime.InteropServices;

namespace TalvaVel.Vision.Native.WinDef.Types
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct POINT
    {
        public int X;
        public int Y;
    }
}
