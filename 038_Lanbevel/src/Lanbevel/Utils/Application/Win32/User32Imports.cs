/*
 * Exposes selected user32 calls: bringing a window to the front and mapping a character to a
 * virtual key on a culture's keyboard layout.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
namespace Lanbevel.Utils.Application.Win32
{
    internal static class User32Imports
    {
        #region NativeMethods
        private static class NativeMethods
        {
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            internal static extern bool IsIconic(IntPtr windowHandle);

            [DllImport("user32.dll")]
            internal static extern bool SetForegroundWindow(IntPtr windowHandle);

            [DllImport("user32.dll")]
            internal static extern bool ShowWindowAsync(IntPtr windowHandle, int command);

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            internal static extern short VkKeyScanEx(char ch, IntPtr dwhkl);
        }
        #endregion

        #region Methods

        public static bool SetForegroundWindow(IntPtr windowHandle)
        {
            return NativeMethods.SetForegroundWindow(windowHandle);
        }

        public static short GetVirtualKeyCode(char c, CultureInfo culture)
        {
            // The culture's KeyboardLayoutId is passed as the layout handle for VkKeyScanEx.
            IntPtr layout = new IntPtr(culture.KeyboardLayoutId);
            short scancode = NativeMethods.VkKeyScanEx(c, layout);
            int hibyte = scancode >> 8;
            layout = IntPtr.Zero;

            // A high byte of exactly 2 is reported as -1, like an unmappable char: 0x0241 gives
            // -1, while 0x0141 is returned unchanged. A native -1 stays -1 because the shift keeps
            // the sign.
            return hibyte == 0x2 ? (short)-1 : scancode;
        }
        #endregion
    }
}
