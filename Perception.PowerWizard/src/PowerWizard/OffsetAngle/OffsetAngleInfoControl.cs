using System.Windows.Forms;

namespace Perception.PowerWizard
{
    /// <summary>
    /// First page of the offset angle dialog: what the routine does, and a box to skip this page
    /// next time.
    /// </summary>
    internal class OffsetAngleInfoControl : UserControl
    {
        readonly Label _labelInfo = new Label { Dock = DockStyle.Fill, Text = "The offset angle routine measures the angle between the reference pulse of the speed sensor and the phase voltages of the machine." };
        readonly CheckBox _checkBoxDoNotShow = new CheckBox { Dock = DockStyle.Bottom, AutoSize = true, Text = "Do not show this page again" };

        public OffsetAngleInfoControl()
        {
            Controls.Add(_labelInfo);
            Controls.Add(_checkBoxDoNotShow);
        }

        internal bool DoNotShowInfo
        {
            get { return _checkBoxDoNotShow.Checked; }
            set { _checkBoxDoNotShow.Checked = value; }
        }
    }
}
