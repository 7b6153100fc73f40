/*
 * Structures of the Magnification API: a 5×5 colour matrix and a 3×3 scale transform, both
 * row-major floats.
 */
using System.Runtime.InteropServices;

namespace TalvaVel.Vision.Native.Magnification.Types
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct MAGCOLOREFFECT
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
        public float[] transform;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct MAGTRANSFORM
    {
        public float m00;
        public float m01;
        public float m02;
        public float m10;
        public float m11;
        public float m12;
        public float m20;
        public float m21;
        public float m22;
    }
}
