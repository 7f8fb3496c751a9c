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

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "AnimateWindow")]
        private static extern bool NativeAnimateWindow(IntPtr hWnd, int dwTime, Enumerations.AW dwFlags);

        /// <summary>Shows or hides the window with an animation; elsewhere than on Windows it is shown or hidden at once.</summary>
        public static bool AnimateWindow(IntPtr hWnd, int dwTime, Enumerations.AW dwFlags)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return NativeAnimateWindow(hWnd, dwTime, dwFlags);
            Control control = Control.FromHandle(hWnd);
            if (control == null)
                return false;
            control.Visible = (dwFlags & Enumerations.AW.HIDE) == 0;
            return true;
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr NativeSendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>Sends the window message; elsewhere than on Windows no native window takes it.</summary>
        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return NativeSendMessage(hWnd, msg, wParam, lParam);
            return IntPtr.Zero;
        }

        private const int WM_SETREDRAW = 0x000B;

        /// <summary>Stops (false) or resumes (true) the window's drawing, e.g. while its children are rearranged.</summary>
        public static IntPtr SetRedraw(IntPtr hWnd, bool redraw)
        {
            return SendMessage(hWnd, WM_SETREDRAW, new IntPtr(redraw ? 1 : 0), IntPtr.Zero);
        }
    }


}
