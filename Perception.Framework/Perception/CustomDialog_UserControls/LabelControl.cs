using System.Windows.Forms;

namespace Perception.CustomDialog_UserControls
{
    /// <summary>
    /// A control showing a text, for message boxes built up from controls.
    /// </summary>
    public class LabelControl : UserControl
    {
        private readonly Label m_label = new Label { Dock = DockStyle.Fill };

        public LabelControl()
        {
            Controls.Add(m_label);
            Height = 80;
        }

        public string LabelText
        {
            get { return m_label.Text; }
            set { m_label.Text = value; }
        }
    }
}
