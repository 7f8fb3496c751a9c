/*
 * Wizard page where the user builds a list of files and folders to upload. Entries come from
 * AddPredefinedFiles or the add buttons, all through AddEntry, which skips duplicates; Remove
 * deletes the selected lines. SelectedFiles and SelectedDirectories split the same list by
 * checking the disk when they are read, so each path is classed by what exists at that moment.
 * Cancel, Next and Back close the page with Cancel, OK and No.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Perception.Cloud.GUI
{
    /// <summary>
    /// The files and folders to upload. Back answers No, Next OK.
    /// </summary>
    public class FileSelectionForm : WizardForm
    {
        private readonly ListBox entriesListBox;

        public FileSelectionForm(string title)
            : base(title, "Select the files and folders to upload")
        {
            // MultiExtended allows Shift and Ctrl selection, so Remove can delete several lines at
            // once.
            entriesListBox = new ListBox { Name = "entriesListBox", Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, HorizontalScrollbar = true };
            var entryButtons = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 110, FlowDirection = FlowDirection.TopDown };
            var addFilesButton = new Button { Name = "addFilesButton", Text = "Add files...", Width = 100 };
            var addFolderButton = new Button { Name = "addFolderButton", Text = "Add folder...", Width = 100 };
            var removeButton = new Button { Name = "removeButton", Text = "Remove", Width = 100 };
            addFilesButton.Click += AddFilesButton_Click;
            addFolderButton.Click += AddFolderButton_Click;
            removeButton.Click += RemoveButton_Click;
            entryButtons.Controls.AddRange(new Control[] { addFilesButton, addFolderButton, removeButton });
            Content.Controls.Add(entriesListBox);
            Content.Controls.Add(entryButtons);

            CancelButton = AddButton("cancelButton", "Cancel", DialogResult.Cancel);
            AcceptButton = AddButton("nextButton", "Next >", DialogResult.OK);
            AddButton("backButton", "< Back", DialogResult.No);
        }

        public List<string> SelectedFiles
        {
            // Any path that is not an existing folder counts as a file, including a path that no
            // longer exists at all.
            get { return entriesListBox.Items.Cast<string>().Where(path => !Directory.Exists(path)).ToList(); }
        }

        public List<string> SelectedDirectories
        {
            get { return entriesListBox.Items.Cast<string>().Where(Directory.Exists).ToList(); }
        }

        public void AddPredefinedFiles(IEnumerable<string> paths)
        {
            foreach (string path in paths)
            {
                AddEntry(path);
            }
        }

        private void AddEntry(string path)
        {
            // Items.Contains compares strings exactly, so the same path with different letter case
            // or a trailing separator is added a second time.
            if (!entriesListBox.Items.Contains(path))
            {
                entriesListBox.Items.Add(path);
            }
        }

        private void AddFilesButton_Click(object sender, System.EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Multiselect = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Several files picked in one dialog go through the same duplicate check as
                    // predefined paths.
                    AddPredefinedFiles(dialog.FileNames);
                }
            }
        }

        private void AddFolderButton_Click(object sender, System.EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    AddEntry(dialog.SelectedPath);
                }
            }
        }

        private void RemoveButton_Click(object sender, System.EventArgs e)
        {
            // The selection is copied to a list first, because removing items changes
            // SelectedItems while it would otherwise be enumerated.
            foreach (object item in entriesListBox.SelectedItems.Cast<object>().ToList())
            {
                entriesListBox.Items.Remove(item);
            }
        }
    }
}
