using System.Drawing;
using System.Windows.Forms;
using Perception.Sheets.eDrive.Properties;

namespace Perception.Sheets.eDrive.GettingStarted
{
    /// <summary>The ePower "getting started" page: how to set up a measurement with the setup sheet. One is open at a time.</summary>
    public class GettingStartedForm : Form
    {
        private static GettingStartedForm s_open;

        public GettingStartedForm()
        {
            Text = "Getting started";
            Size = new Size(480, 320);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(12),
                Text = Resources.IDS_SHEET_DESCRIPTION + "\r\n\r\n"
                    + "1. Choose the application (template) of the setup.\r\n"
                    + "2. Assign the channels of each measurement point.\r\n"
                    + "3. Start the measurement: the formulas are deployed first.",
            });
        }

        /// <summary>Shows the page without blocking, in front of the owner; an open page is brought to front.</summary>
        public static void ShowModeless(IWin32Window owner)
        {
            if (s_open == null || s_open.IsDisposed)
            {
                s_open = new GettingStartedForm();
                s_open.Show(owner);
            }
            else
                s_open.Activate();
        }

        /// <summary>Shows the page on the sheet's first start only.</summary>
        public static void ShowAtStart(IWin32Window owner)
        {
            if (Settings.Default.FirstTimeStarted)
                ShowModeless(owner);
        }
    }
}
