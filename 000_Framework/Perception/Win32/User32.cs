using System;
using System.Windows.Forms;

namespace Perception.Win32
{
    /// <summary>
    /// Windows user-interface functions the program uses, written in managed code so they behave
    /// alike on every platform.
    /// </summary>
    public static class User32
    {
        /// <summary>
        /// The handle of the program's active window, or IntPtr.Zero when none is active.
        /// </summary>
        public static IntPtr GetActiveWindow()
        {
            Form active = Form.ActiveForm;
            return active == null ? IntPtr.Zero : active.Handle;
        }

        /// <summary>Sets the visual theme of a control's window (e.g. "Explorer" for tree views); where there is no theme API the control keeps its look.</summary>
        public static void SetWindowTheme(Control control, string subAppName)
        {
            try
            {
                NativeSetWindowTheme(control.Handle, subAppName, null);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }

        [System.Runtime.InteropServices.DllImport("uxtheme.dll", EntryPoint = "SetWindowTheme", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern int NativeSetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);

        /// <summary>The key state, as the Windows call gives it (0x8000 while the key is down).</summary>
        public static short GetKeyState(VK key)
        {
            Keys modifier = key == VK.VK_SHIFT ? Keys.Shift : key == VK.VK_CONTROL ? Keys.Control : key == VK.VK_MENU ? Keys.Alt : Keys.None;
            return (short)((Control.ModifierKeys & modifier) != 0 && modifier != Keys.None ? 0x8000 : 0);
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "DestroyIcon")]
        private static extern bool NativeDestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Frees an icon handle made by Bitmap.GetHicon. On Windows the system frees it; elsewhere the runtime's
        /// drawing library owns the handle and frees it with the icon.
        /// </summary>
        public static bool DestroyIcon(IntPtr hIcon)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return NativeDestroyIcon(hIcon);
            return true;
        }
    }
}
