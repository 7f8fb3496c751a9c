using System.Drawing;
using System.Windows.Forms;

namespace Perception.Controls
{
    /// <summary>Shows that a job (the value logger's entry, ...) is running; the job closes it.</summary>
    public class PerceptionProgressForm : Form
    {
        public PerceptionProgressForm(object job)
        {
            Job = job;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ClientSize = new Size(300, 50);
            Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(12, 16), Size = new Size(276, 18) });
        }

        public object Job { get; private set; }
    }
}
