/*
 * Builds a panel showing an info text, a read-only target path and a do-not-show-again option, and
 * lets the user send the same file name to a different folder. The constructor fills in the path
 * and keeps its file-name part. Browse then replaces only the folder.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Perception.Sheets.PowerWizard.Controls.Dialog
{
    partial class DuplicateSetpointDialog : UserControl
    {
        private readonly string _fileNameOnly;

        public DuplicateSetpointDialog(string fileName)
        {
            InitializeComponent();
            txtPath.Text = fileName;
            lblInfo.Text = Perception.PowerWizard.Properties.Resources.IDS_BROWSE_TEXT;
            _fileNameOnly = Path.GetFileName(fileName);
        }

        public string SelectedPath
        {
            get => txtPath.Text;
            set => txtPath.Text = value;
        }

        public bool DoNotShowAgain
        {
            get => contentDoNotShowAgain.DontShowAgain;
            set => contentDoNotShowAgain.DontShowAgain = value;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using var dlg = new FolderBrowserDialog
            {
                Description = Perception.PowerWizard.Properties.Resources.IDS_SAVEMAPPING_TITLE,
                ShowNewFolderButton = true
            };

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Cancelling the folder dialog leaves the path unchanged. For example, a start
                // path ending in set.xml and a chosen folder out give out\set.xml.
                SelectedPath = Path.Combine(dlg.SelectedPath, _fileNameOnly);
            }
        }
    }
}
