/*
 * Collects .pNRF recordings, chosen through Add... or passed in by AddFile, and merges them into a
 * destination file. Merge... asks for the destination. Merge copies the file list into a new
 * RecordingsMerger, which reports completion through its own MergeFinished event. Merge can also
 * be called directly with a destination and returns the merger so the caller can follow it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Perception.AutoMerge;

namespace Perception.Dialogs
{
    /// <summary>Merges recordings (.pNRF) into one file: the user picks the files and the destination.</summary>
    internal class Merger : Form
    {
        private readonly ListBox _files = new ListBox { Dock = DockStyle.Fill };

        public Merger()
        {
            Text = "Merge recordings";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 280);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            var add = new Button { Text = "Add..." };
            add.Click += (s, e) => AddFiles();
            var merge = new Button { Text = "Merge..." };
            merge.Click += (s, e) => MergeTo();
            // With DialogResult set to Cancel, this button closes the form when it is shown
            // modally, and CancelButton makes Escape do the same.
            var close = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
            buttons.Controls.AddRange(new Control[] { add, merge, close });
            Controls.Add(_files);
            Controls.Add(buttons);
            CancelButton = close;
        }

        public bool SingleFile { get; set; }

        /// <summary>
        /// Returns a new list on each call, so changing it does not change the dialog's list.
        /// </summary>
        public IList<string> Files
        {
            get
            {
                var files = new List<string>();
                // The foreach cast to string holds because only AddFile puts items in the list,
                // and it adds strings.
                foreach (string file in _files.Items)
                    files.Add(file);
                return files;
            }
        }

        public void AddFile(string file)
        {
            _files.Items.Add(file);
        }

        private void AddFiles()
        {
            using (var dialog = new OpenFileDialog { Multiselect = true, Filter = "Recordings (*.pNRF)|*.pNRF" })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    foreach (string file in dialog.FileNames)
                        AddFile(file);
        }

        private void MergeTo()
        {
            using (var dialog = new SaveFileDialog { Filter = "Recordings (*.pNRF)|*.pNRF" })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Merge(dialog.FileName);
        }

        /// <summary>Merges the chosen files into the destination; the merger reports when it is done.</summary>
        public RecordingsMerger Merge(string destination)
        {
            // The destination is also used as the recording name that the merger reports in
            // MergeFinished.
            var merger = new RecordingsMerger { SingleFile = SingleFile, RecordingName = destination };
            // The merger gets its own copy of the file list, so later changes to the dialog do not
            // reach it.
            merger.Merge(new List<string>(Files), destination);
            return merger;
        }
    }
}
