using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>
    /// A message box content with a "do not show again" box.
    /// </summary>
    public class ContentDoNotShowAgain : UserControl
    {
        private readonly CheckBox m_checkBox = new CheckBox { Text = "Do not show again", Dock = DockStyle.Top, AutoSize = true };

        public ContentDoNotShowAgain()
        {
            Controls.Add(m_checkBox);
            Height = 30;
        }

        public bool DontShowAgain
        {
            get { return m_checkBox.Checked; }
            set { m_checkBox.Checked = value; }
        }
    }
}
