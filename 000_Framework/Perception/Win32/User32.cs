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
    }
}
