/*
 * A properties dialog with three inputs: the recording path, a reference name, and how the
 * recording is loaded, picked from every LoadRecordingType value. Each property reads or writes
 * its control directly, so values the caller sets before showing the dialog become the starting
 * inputs, and the same properties hand back the edits afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.Interfaces;

namespace Perception.Scripting
{
    /// <summary>The properties of the "open recording" script action: the recording, its reference name and how it is opened.</summary>
    internal class OpenRecordingActionPropertiesForm : Perception.Dialogs.SimpleDialog
    {
        private readonly TextBox _recording = new TextBox { Location = new Point(110, 30), Width = 260 };
        private readonly TextBox _reference = new TextBox { Location = new Point(110, 56), Width = 260 };
        /// <summary>
        /// Unlike the two text boxes above it, the load-type list gets no label; it sits at y 82,
        /// below the reference box at 56.
        /// </summary>
        private readonly ComboBox _loadType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 82), Width = 160 };

        public OpenRecordingActionPropertiesForm(string title) : base(title, string.Empty, true)
        {
            Controls.Add(new Label { Text = "Recording", Location = new Point(12, 33), AutoSize = true });
            Controls.Add(new Label { Text = "Reference", Location = new Point(12, 59), AutoSize = true });
            Controls.Add(_recording);
            Controls.Add(_reference);
            foreach (LoadRecordingType type in Enum.GetValues(typeof(LoadRecordingType)))
                _loadType.Items.Add(type);
            // Preselecting the first load type gives the LoadType getter an item to unbox even
            // when the caller never sets one.
            _loadType.SelectedIndex = 0;
            Controls.Add(_loadType);
        }

        public string RecordingName
        {
            get { return _recording.Text; }
            set { _recording.Text = value; }
        }

        public string ReferenceName
        {
            get { return _reference.Text; }
            set { _reference.Text = value; }
        }

        public LoadRecordingType LoadType
        {
            get { return (LoadRecordingType)_loadType.SelectedItem; }
            set { _loadType.SelectedItem = value; }
        }
    }
}
