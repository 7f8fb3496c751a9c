using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>
    /// The program's message box: a Windows Forms message box with the program's button sets and icons
    /// (ContinueCancel shows OK/Cancel; OK stands for continue).
    /// </summary>
    public static class PerceptionMessageBox
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        public static DialogResult Show(string text, string caption)
        {
            return MessageBox.Show(text, caption);
        }

        public static DialogResult Show(IWin32Window owner, string text)
        {
            return MessageBox.Show(owner, text);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption)
        {
            return MessageBox.Show(owner, text, caption);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }

        public static DialogResult Show(string text, string caption, PerceptionMessageBoxButtons buttons, PerceptionMessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, ToButtons(buttons), ToIcon(icon));
        }

        public static DialogResult Show(string text, string caption, PerceptionMessageBoxButtons buttons, PerceptionMessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, ToButtons(buttons), ToIcon(icon), defaultButton);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, PerceptionMessageBoxButtons buttons, PerceptionMessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, ToButtons(buttons), ToIcon(icon));
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, PerceptionMessageBoxButtons buttons, PerceptionMessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(owner, text, caption, ToButtons(buttons), ToIcon(icon), defaultButton);
        }

        private static MessageBoxButtons ToButtons(PerceptionMessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case PerceptionMessageBoxButtons.OKCancel:
                case PerceptionMessageBoxButtons.ContinueCancel:
                    return MessageBoxButtons.OKCancel;
                case PerceptionMessageBoxButtons.YesNo:
                    return MessageBoxButtons.YesNo;
                case PerceptionMessageBoxButtons.YesNoCancel:
                    return MessageBoxButtons.YesNoCancel;
                case PerceptionMessageBoxButtons.RetryCancel:
                    return MessageBoxButtons.RetryCancel;
                default:
                    return MessageBoxButtons.OK;
            }
        }

        private static MessageBoxIcon ToIcon(PerceptionMessageBoxIcon icon)
        {
            switch (icon)
            {
                case PerceptionMessageBoxIcon.Information:
                    return MessageBoxIcon.Information;
                case PerceptionMessageBoxIcon.Warning:
                case PerceptionMessageBoxIcon.ExclamationYellow:
                    return MessageBoxIcon.Warning;
                case PerceptionMessageBoxIcon.Error:
                    return MessageBoxIcon.Error;
                case PerceptionMessageBoxIcon.Question:
                    return MessageBoxIcon.Question;
                default:
                    return MessageBoxIcon.None;
            }
        }
    }
}
