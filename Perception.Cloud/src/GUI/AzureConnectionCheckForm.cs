/*
 * A small fixed dialog without a control box that only shows a centered message while the cloud
 * connection is checked. It has no buttons, so whoever shows it must close it from code.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Cloud.GUI
{
    /// <summary>
    /// Shown while the connection to the SELDAVIK Cloud is checked.
    /// </summary>
    public class AzureConnectionCheckForm : Form
    {
        public AzureConnectionCheckForm(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 60);
            Controls.Add(new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = "Checking the connection to the SELDAVIK Cloud..." });
        }
    }
}
