using System;
using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>
    /// The program's message box: a Windows Forms message box with the program's button sets and icons
    /// (ContinueCancel shows OK/Cancel; OK stands for continue).
    /// </summary>
    public class PerceptionMessageBox : Form
    {
        private readonly Panel m_titlePanel = new Panel { Dock = DockStyle.Top, AutoSize = true };
        private readonly Panel m_contentPanel = new Panel { Dock = DockStyle.Fill };
        /// <summary>
        /// Right-to-left flow puts the first added button at the right edge.
        /// </summary>
        private readonly FlowLayoutPanel m_buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };

        public PerceptionMessageBox()
        {
            // Docking runs from the last added control back, so the Fill panel added first takes
            // the space left between the top and bottom panels.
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
            // The given control is docked to the top; any previous control is removed from the
            // panel.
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
                    // Results are listed right to left for the flow panel; OKCancel shows OK left
                    // of Cancel.
                    case MessageBoxButtons.OKCancel: results = new[] { DialogResult.Cancel, DialogResult.OK }; break;
                    case MessageBoxButtons.YesNo: results = new[] { DialogResult.No, DialogResult.Yes }; break;
                    case MessageBoxButtons.YesNoCancel: results = new[] { DialogResult.Cancel, DialogResult.No, DialogResult.Yes }; break;
                    case MessageBoxButtons.RetryCancel: results = new[] { DialogResult.Cancel, DialogResult.Retry }; break;
                    case MessageBoxButtons.AbortRetryIgnore: results = new[] { DialogResult.Ignore, DialogResult.Retry, DialogResult.Abort }; break;
                    // OK, and any value not listed, gives a single OK button.
                    default: results = new[] { DialogResult.OK }; break;
                }
                // Each button's DialogResult closes the box with that result when it is shown
                // modally.
                foreach (DialogResult result in results)
                    m_buttonPanel.Controls.Add(new Button { Text = result.ToString(), DialogResult = result });
            }
        }
        /// <summary>
        /// Starts as OK, but no button exists until MessageBoxButtons is set.
        /// </summary>
        private MessageBoxButtons m_buttons = MessageBoxButtons.OK;

        /// <summary>The buttons as the program's button set.</summary>
        public PerceptionMessageBoxButtons PerceptionMessageBoxButtons
        {
            get { return m_perceptionButtons; }
            // Setting this also rebuilds the buttons; ContinueCancel becomes OK and Cancel.
            set { m_perceptionButtons = value; MessageBoxButtons = ToButtons(value); }
        }
        private PerceptionMessageBoxButtons m_perceptionButtons;

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, PerceptionMessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // The program's icon is mapped to a Windows icon by ToIcon.
            return MessageBox.Show(owner, text, caption, buttons, ToIcon(icon), defaultButton);
        }

        /// <summary>
        /// The overloads below pass their arguments straight to MessageBox.Show.
        /// </summary>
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

        /// <summary>
        /// ContinueCancel shows OK and Cancel; DialogResult.OK means continue.
        /// </summary>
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

        /// <summary>
        /// A message box that answers by itself with its default button after the given seconds.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, PerceptionMessageBoxIcon icon, MessageBoxDefaultButton defaultButton, int timeoutSeconds)
        {
            // Results in left-to-right button order, so the default button index selects from
            // here.
            DialogResult[] results = ResultsOf(buttons);
            // Button1 and any other value give index 0; Button3 with YesNo is clamped to index 1,
            // No.
            int index = defaultButton == MessageBoxDefaultButton.Button3 ? 2 : defaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0;
            DialogResult defaultResult = results[Math.Min(index, results.Length - 1)];
            // Timeouts below one second count as one; 0 or -5 gives a 1000 ms interval.
            using (var form = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, ClientSize = new System.Drawing.Size(380, 130), MinimizeBox = false, MaximizeBox = false })
            using (var timer = new Timer { Interval = Math.Max(1, timeoutSeconds) * 1000 })
            {
                form.Controls.Add(new Label { Text = text, Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(356, 70) });
                var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                // Added last to first because the bar flows right to left, so results[0] ends up
                // at the left.
                for (int i = results.Length - 1; i >= 0; i--)
                    bar.Controls.Add(new Button { Text = results[i].ToString(), DialogResult = results[i] });
                form.Controls.Add(bar);
                // The Forms timer ticks on the UI thread, so closing here is allowed; stopping
                // first makes it fire only once.
                timer.Tick += (s, e) => { timer.Stop(); form.DialogResult = defaultResult; form.Close(); };
                timer.Start();
                DialogResult result = form.ShowDialog(owner);
                // A None result is reported as the default answer.
                return result == DialogResult.None ? defaultResult : result;
            }
        }

        /// <summary>
        /// The buttons of each set in left-to-right order, matching the default-button indexes.
        /// </summary>
        private static DialogResult[] ResultsOf(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Retry, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                default: return new[] { DialogResult.OK };
            }
        }

        /// <summary>
        /// ContinueCancel shares OKCancel, with OK for continue; any set not listed falls back to
        /// OK.
        /// </summary>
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

        /// <summary>
        /// ExclamationYellow joins Warning and Hand joins Error; an icon not listed shows none.
        /// </summary>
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
