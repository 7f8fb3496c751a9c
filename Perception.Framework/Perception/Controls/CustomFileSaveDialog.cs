/*
 * Builds a new form on each ShowDialog, with a path box, a browse button that opens the standard
 * save dialog, and the caller's panel filling the middle. The path in the box is copied into
 * FileName when the form closes, whatever the result. SetFileName and CloseDialog act on the form
 * while it is shown and do nothing before the first show.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Perception.Controls
{
    /// <summary>A save dialog with a panel of the caller's own above the file name.</summary>
    public class CustomFileSaveDialog : IDisposable
    {
        private Form _form;
        private TextBox _name;

        public string Title { get; set; }
        public bool CheckFileExists { get; set; }
        public string InitialDirectory { get; set; }
        public string FileName { get; set; }
        public string Filter { get; set; }
        public Control Panel { get; set; }

        public event DialogItemEventHandler<string> FolderChanged;
        public event DialogItemEventHandler<string[]> FileSelectionChanged;

        public DialogResult ShowDialog(IWin32Window owner)
        {
            _form = new Form { Text = Title, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(480, 260) };
            // Path.Combine with an empty directory leaves just the file name, and with both empty
            // the box starts empty.
            _name = new TextBox { Dock = DockStyle.Top, Text = Path.Combine(InitialDirectory ?? string.Empty, FileName ?? string.Empty) };
            var browse = new Button { Text = "...", Dock = DockStyle.Top };
            browse.Click += (s, e) => Browse();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "Save", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            if (Panel != null)
            {
                Panel.Dock = DockStyle.Fill;
                _form.Controls.Add(Panel);
            }
            // Added after the panel, so the buttons, added last, take the bottom first, then the
            // name box docks topmost with the browse button below it, and the panel fills what
            // remains.
            _form.Controls.Add(browse);
            _form.Controls.Add(_name);
            _form.Controls.Add(buttons);
            _form.AcceptButton = ok;
            _form.CancelButton = cancel;
            DialogResult result = _form.ShowDialog(owner);
            // Copied even on Cancel, so callers must check the result before using FileName.
            FileName = _name.Text;
            if (Panel != null)
                _form.Controls.Remove(Panel);
            return result;
        }

        private void Browse()
        {
            // Seeded with only the file name part of the box; the folder comes from
            // InitialDirectory, not from the box.
            using (var dialog = new SaveFileDialog { Filter = Filter, InitialDirectory = InitialDirectory, FileName = Path.GetFileName(_name.Text), CheckFileExists = CheckFileExists })
            {
                if (dialog.ShowDialog(_form) != DialogResult.OK)
                    return;
                _name.Text = dialog.FileName;
                FolderChanged?.Invoke(this, Path.GetDirectoryName(dialog.FileName));
                FileSelectionChanged?.Invoke(this, dialog.FileNames);
            }
        }

        public void SetFileName(string fileName)
        {
            if (_name != null)
                _name.Text = Path.Combine(Path.GetDirectoryName(_name.Text) ?? string.Empty, fileName);
        }

        public void CloseDialog(DialogResult result)
        {
            if (_form == null)
                return;
            _form.DialogResult = result;
            _form.Close();
        }

        public void Dispose()
        {
            if (_form != null)
                _form.Dispose();
            _form = null;
        }
    }
}
