using System;
using System.Runtime.InteropServices;

namespace Perception.Win32
{
    /// <summary>Calls of the Windows graphics device interface (gdi32).</summary>
    public static class Gdi
    {
        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        private static extern bool NativeBitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, uint rop);

        /// <summary>Copies a rectangle of pixels between device contexts; elsewhere than on Windows nothing is copied (false).</summary>
        public static bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, uint rop)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;
            return NativeBitBlt(hdcDest, xDest, yDest, width, height, hdcSrc, xSrc, ySrc, rop);
        }
    }
}
