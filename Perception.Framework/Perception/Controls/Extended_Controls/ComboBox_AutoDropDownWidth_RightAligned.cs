using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Perception.Controls.Extended_Controls
{
    /// <summary>A combo box whose wide drop-down list opens aligned to the box's right edge (for a box at a form's right side).</summary>
    public class ComboBox_AutoDropDownWidth_RightAligned : ComboBox_AutoDropDownWidth
    {
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_NOACTIVATE = 0x0010;

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct COMBOBOXINFO
        {
            public int cbSize;
            public RECT rcItem;
            public RECT rcButton;
            public int stateButton;
            public IntPtr hwndCombo;
            public IntPtr hwndItem;
            public IntPtr hwndList;
        }

        [DllImport("user32.dll")]
        private static extern bool GetComboBoxInfo(IntPtr hwndCombo, ref COMBOBOXINFO info);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        protected override void OnDropDown(EventArgs e)
        {
            // The base call sets DropDownWidth first, and the check below depends on it.
            base.OnDropDown(e);
            // Only a list wider than the box needs moving. The user32 calls run only on the NT
            // platform.
            if (DropDownWidth <= Width || Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            // cbSize must hold the structure's size, or GetComboBoxInfo fails.
            var info = new COMBOBOXINFO { cbSize = Marshal.SizeOf(typeof(COMBOBOXINFO)) };
            RECT list;
            // If either call fails, the list stays where it opened.
            if (!GetComboBoxInfo(Handle, ref info) || !GetWindowRect(info.hwndList, out list))
                return;
            // With the box's right edge at screen x 800 and a 300-wide list, the list's left edge
            // goes to 500, so both right edges meet.
            int left = PointToScreen(new System.Drawing.Point(Width, 0)).X - DropDownWidth;
            // The flags keep the list's size, z-order and activation, and the current top is kept,
            // so only the horizontal position changes.
            SetWindowPos(info.hwndList, IntPtr.Zero, left, list.Top, 0, 0, SWP_NOSIZE | SWP_NOZORDER | SWP_NOACTIVATE);
        }
    }
}
