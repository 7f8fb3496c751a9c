/*
 * Edits the ValueLogger singleton's settings: the constructor loads the log file path, the chosen
 * data-pool entries and the manual-entry and overwrite flags into controls, and closing with OK
 * writes them all back, each setter saving the program settings at once. Closing any other way
 * leaves the settings untouched, and the browse button only changes the text box.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataSrcManager;
using Perception.Common;

namespace Perception.Controls.ValueLogger
{
    /// <summary>
    /// The log file configuration: the log file, the data-pool entries each entry holds (chosen from the pool's entries),
    /// whether entries may be made by hand and whether a new entry overwrites the last; OK keeps them.
    /// </summary>
    public class ValueLoggerDialog : Form
    {
        private readonly TextBox _file = new TextBox { Dock = DockStyle.Top };
        private readonly CheckedListBox _entries = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly CheckBox _manual = new CheckBox { Text = "Allow manual entries", Dock = DockStyle.Bottom };
        private readonly CheckBox _overwrite = new CheckBox { Text = "A new entry overwrites the last", Dock = DockStyle.Bottom };

        public ValueLoggerDialog()
        {
            ValueLogger logger = ValueLogger.Instance;
            Text = "Log file";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 360);
            _file.Text = logger.FileName;
            Array names;
            // "*" with AllEntries asks for the name of every pool entry, returned through the out
            // array.
            DataManagerWrapper.DataManager.PoolEntries.GetNames("*", PoolEntryType.AllEntries, out names);
            StringCollection chosen = logger.PoolEntries;
            // The union keeps chosen entries that are no longer in the pool listed and checked,
            // and drops duplicates: a pool of A, B and a choice of B, C list A, B, C with B and C
            // checked.
            foreach (string name in names.Cast<string>().Union(chosen.Cast<string>()))
                _entries.Items.Add(name, chosen.Contains(name));
            _manual.Checked = logger.AllowManualEntries;
            _overwrite.Checked = logger.OverWriteEntry;
            var browse = new Button { Text = "...", Dock = DockStyle.Top };
            browse.Click += (s, e) => Browse();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            // Docking runs from the last control in the collection to the first, so the buttons
            // sit lowest with the two check boxes above them, the labels, path and browse button
            // stack from the top, and the entry list fills what is left.
            Controls.AddRange(new Control[]
            {
                _entries, new Label { Text = "Data-pool entries logged:", Dock = DockStyle.Top }, browse, _file,
                new Label { Text = "Log file:", Dock = DockStyle.Top }, _overwrite, _manual, buttons,
            });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void Browse()
        {
            // No overwrite prompt, since an existing log file is loaded and appended to rather
            // than replaced.
            using (var dialog = new SaveFileDialog { Filter = "XML files (*.xml)|*.xml", FileName = _file.Text, OverwritePrompt = false })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    _file.Text = dialog.FileName;
        }

        /// <summary>
        /// Saving here covers every way the form closes with an OK result.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                ValueLogger logger = ValueLogger.Instance;
                // An empty path is stored as is; reading FileName then falls back to ValueLog.xml
                // in the documents folder.
                logger.FileName = _file.Text;
                var chosen = new StringCollection();
                // Only checked names are kept, in list order.
                chosen.AddRange(_entries.CheckedItems.Cast<string>().ToArray());
                logger.PoolEntries = chosen;
                logger.AllowManualEntries = _manual.Checked;
                logger.OverWriteEntry = _overwrite.Checked;
            }
            base.OnFormClosed(e);
        }
    }
}
