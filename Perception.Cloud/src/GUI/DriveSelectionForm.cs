/*
 * Dialog that picks the target folder for an offline package. The combo box lists the root folders
 * of removable drives, and Browse writes a chosen folder into it. SelectedPath is the combo's
 * text, so a path typed by hand also counts.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Perception.Cloud.GUI
{
    /// <summary>
    /// Where an offline package goes: one of the removable drives, or a folder browsed to.
    /// </summary>
    public class DriveSelectionForm : WizardForm
    {
        private readonly ComboBox pathComboBox;

        public DriveSelectionForm()
            : base("Cloud Upload Tool", "Select a removable storage device")
        {
            ClientSize = new Size(480, 160);
            pathComboBox = new ComboBox { Name = "pathComboBox", Location = new Point(12, 12), Width = 340 };
            // Only removable drives that are ready, that is with media inserted, are listed, for
            // example E:\.
            pathComboBox.Items.AddRange(DriveInfo.GetDrives().Where(drive => drive.DriveType == DriveType.Removable && drive.IsReady).Select(drive => (object)drive.RootDirectory.FullName).ToArray());
            // Preselects only when a drive is listed. With none, the text stays empty and
            // SelectedPath gives an empty string, not null, on Save.
            if (pathComboBox.Items.Count > 0)
            {
                pathComboBox.SelectedIndex = 0;
            }
            var browseButton = new Button { Name = "browseButton", Text = "Browse...", Location = new Point(362, 11), Width = 90 };
            browseButton.Click += BrowseButton_Click;
            Content.Controls.Add(pathComboBox);
            Content.Controls.Add(browseButton);

            CancelButton = AddButton("cancelButton", "Cancel", DialogResult.Cancel);
            AcceptButton = AddButton("saveButton", "Save", DialogResult.OK);
        }

        public string SelectedPath
        {
            get { return pathComboBox.Text; }
            set { pathComboBox.Text = value; }
        }

        private void BrowseButton_Click(object sender, System.EventArgs e)
        {
            // The folder browser opens at whatever the combo currently shows.
            using (var dialog = new FolderBrowserDialog { SelectedPath = SelectedPath })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    SelectedPath = dialog.SelectedPath;
                }
            }
        }
    }
}
