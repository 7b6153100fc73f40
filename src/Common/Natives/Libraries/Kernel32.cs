/*
 * The kernel32.dll functions used to load native libraries and find their exports. LoadLibrary
 * and GetProcAddress set the last Win32 error, which Module turns into an exception.
 */
using System.Runtime.InteropServices;

namespace TalvaVel.Common.Natives.Libraries
{
    internal static class Kernel32
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern nint LoadLibrary(string fileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern nint GetProcAddress(nint module, string procName);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool FreeLibrary(nint module);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern nint GetModuleHandle(string? moduleName);
    }
}
