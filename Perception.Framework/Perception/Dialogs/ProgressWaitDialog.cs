using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Perception.Dialogs.Threads;

namespace Perception.Dialogs
{
    /// <summary>A wait dialog with an image, a message and a running progress bar; it closes when disposed.</summary>
    public class ProgressWaitDialog : Form
    {
        public ProgressWaitDialog(IWin32Window owner, ProgressInfo progressInfo, bool marquee, Image image)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ClientSize = new Size(360, 90);
            if (image != null)
                Controls.Add(new PictureBox { Image = new Bitmap(image), Location = new Point(12, 12), Size = new Size(32, 32) });
            Controls.Add(new Label { Text = progressInfo == null ? string.Empty : progressInfo.Message, Location = new Point(56, 12), Size = new Size(290, 32) });
            Controls.Add(new ProgressBar { Style = marquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous, Location = new Point(12, 56), Size = new Size(336, 18) });
        }

        /// <summary>
        /// A wait dialog that closes itself once the task has run. The owner is given when shown; the trailing
        /// parameter keeps the calls with a null owner above unambiguous.
        /// </summary>
        public ProgressWaitDialog(Task task, ProgressInfo progressInfo, bool marquee, Image image, bool closeWhenDone = true)
            : this((IWin32Window)null, progressInfo, marquee, image)
        {
            m_task = closeWhenDone ? task : null;
        }

        private readonly Task m_task;

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            if (m_task != null)
                m_task.ContinueWith(t => { if (!IsDisposed) BeginInvoke(new System.Action(Close)); });
        }

        /// <summary>Whether the dialog takes the focus back when another window of the program takes it.</summary>
        public bool KeepFocussed { get; set; }

        protected override void OnDeactivate(System.EventArgs e)
        {
            base.OnDeactivate(e);
            if (KeepFocussed && Visible && !IsDisposed)
                BeginInvoke(new System.Action(Activate));
        }
    }
}
