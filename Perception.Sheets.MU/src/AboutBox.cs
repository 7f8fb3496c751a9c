/*
 * Builds the about dialog in code: the logo, a bold title, the sheet description from the
 * resources and the version of the executing assembly. All controls sit at fixed pixel positions
 * in a 380 by 160 client area. The one OK button carries DialogResult.OK and is both accept and
 * cancel button, so Enter, Escape and the button all close the form.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    /// <summary>About the MU sheet: its edition, version and description.</summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            Text = "About " + MUVersionInfo.Instance.VersionAsTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 160);
            var logo = new PictureBox { Image = Resources.LogoHBMCSI, Location = new Point(8, 8), Size = new Size(64, 64), SizeMode = PictureBoxSizeMode.Zoom };
            var lblTitle = new Label { Text = MUVersionInfo.Instance.VersionAsTitle, Location = new Point(80, 8), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            var lblVersion = new Label { Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version, Location = new Point(80, 30), AutoSize = true };
            // Unlike the AutoSize labels, this one has a fixed 290 by 60 size, so a long
            // description wraps inside that box.
            var lblDescription = new Label { Text = Resources.IDS_SHEET_DESCRIPTION, Location = new Point(80, 52), Size = new Size(290, 60) };
            var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(297, 127) };
            Controls.AddRange(new Control[] { logo, lblTitle, lblVersion, lblDescription, btnOK });
            AcceptButton = CancelButton = btnOK;
        }
    }
}
