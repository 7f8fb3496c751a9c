using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>
    /// The program's message box: a Windows Forms message box with the program's button sets and icons
    /// (ContinueCancel shows OK/Cancel; OK stands for continue).
    /// A message box can also be built up: a title control, a content control, buttons and icon.
    /// </summary>
    public class PerceptionMessageBox : Form
    {
        private readonly Panel m_titlePanel = new Panel { Dock = DockStyle.Top, AutoSize = true };
        private readonly Panel m_contentPanel = new Panel { Dock = DockStyle.Fill };
        private readonly FlowLayoutPanel m_buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };

        public PerceptionMessageBox()
        {
            Controls.Add(m_contentPanel);
            Controls.Add(m_titlePanel);
            Controls.Add(m_buttonPanel);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(420, 200);
        }

        /// <summary>The control shown at the top (the message).</summary>
        public Control TitleControl
        {
            get { return m_titlePanel.Controls.Count > 0 ? m_titlePanel.Controls[0] : null; }
            set { m_titlePanel.Controls.Clear(); if (value != null) { value.Dock = DockStyle.Top; m_titlePanel.Controls.Add(value); } }
        }

        /// <summary>The control shown below the message.</summary>
        public Control ContentControl
        {
            get { return m_contentPanel.Controls.Count > 0 ? m_contentPanel.Controls[0] : null; }
            set { m_contentPanel.Controls.Clear(); if (value != null) { value.Dock = DockStyle.Fill; m_contentPanel.Controls.Add(value); } }
        }

        public MessageBoxIcon MessageBoxIcon { get; set; }

        /// <summary>The buttons; each closes the box with its result.</summary>
        public MessageBoxButtons MessageBoxButtons
        {
            get { return m_buttons; }
            set
            {
                m_buttons = value;
                m_buttonPanel.Controls.Clear();
                DialogResult[] results;
                switch (value)
                {
                    case MessageBoxButtons.OKCancel: results = new[] { DialogResult.Cancel, DialogResult.OK }; break;
                    case MessageBoxButtons.YesNo: results = new[] { DialogResult.No, DialogResult.Yes }; break;
                    case MessageBoxButtons.YesNoCancel: results = new[] { DialogResult.Cancel, DialogResult.No, DialogResult.Yes }; break;
                    case MessageBoxButtons.RetryCancel: results = new[] { DialogResult.Cancel, DialogResult.Retry }; break;
                    case MessageBoxButtons.AbortRetryIgnore: results = new[] { DialogResult.Ignore, DialogResult.Retry, DialogResult.Abort }; break;
                    default: results = new[] { DialogResult.OK }; break;
                }
                foreach (DialogResult result in results)
                    m_buttonPanel.Controls.Add(new Button { Text = result.ToString(), DialogResult = result });
            }
        }
        private MessageBoxButtons m_buttons = MessageBoxButtons.OK;

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, PerceptionMessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(owner, text, caption, buttons, ToIcon(icon), defaultButton);
        }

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
                case PerceptionMessageBoxIcon.Hand:
                    return MessageBoxIcon.Error;
                case PerceptionMessageBoxIcon.Question:
                    return MessageBoxIcon.Question;
                default:
                    return MessageBoxIcon.None;
            }
        }
    }
}
