/*
 * Shows the delete-setpoint warning text with a checkbox; DoNotShowAgain reads and writes that
 * checkbox's checked state directly.
 */
using System.Windows.Forms;

namespace Perception.Sheets.PowerWizard.Controls.Dialog
{
    public partial class DeleteSetpointDialog : UserControl
    {
        public DeleteSetpointDialog()
        {
            InitializeComponent();
        }
        public bool DoNotShowAgain
        {
            get => chkDoNotShowAgain.Checked;
            set => chkDoNotShowAgain.Checked = value;
        }
    }
}
