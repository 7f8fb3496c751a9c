/*
 * A small fixed-size dialog with one centred label. It has no control box and no taskbar button,
 * and it centres on its parent. The caller sets its title and text through
 * SetMainframeInformation.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Driver.Base
{
    /// <summary>
    /// Shown while the driver waits for a mainframe to come back with its new settings.
    /// </summary>
    public class WaitForReboot : Form
    {
        private readonly Label m_Label = new Label();

        public WaitForReboot(bool bTopMost)
        {
            TopMost = bTopMost;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 80);
            m_Label.Dock = DockStyle.Fill;
            m_Label.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(m_Label);
        }

        public void SetMainframeInformation(ConfigurationMonitorBase monitor, string mainframeName, int timeoutInSeconds)
        {
            Text = mainframeName;
            // Example: name MF1 and timeout 90 give the title MF1 and the text "Waiting for MF1 to
            // restart (up to 90 s)...".
            m_Label.Text = string.Format("Waiting for {0} to restart (up to {1} s)...", mainframeName, timeoutInSeconds);
        }
    }
}
