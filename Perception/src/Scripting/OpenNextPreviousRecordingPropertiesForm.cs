/*
 * A properties dialog with one choice, the FileSorting order. The drop-down list holds every value
 * of that enum in the order Enum.GetValues returns them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.Interfaces;

namespace Perception.Scripting
{
    /// <summary>The properties of the "open next/previous recording" script actions: the order recordings are stepped through.</summary>
    internal class OpenNextPreviousRecordingPropertiesForm : Perception.Dialogs.SimpleDialog
    {
        private readonly ComboBox _sorting = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 40), Width = 160 };

        public OpenNextPreviousRecordingPropertiesForm(string title) : base(title, string.Empty, true)
        {
            foreach (FileSorting sorting in Enum.GetValues(typeof(FileSorting)))
                _sorting.Items.Add(sorting);
            // Preselecting the first value gives the Sorting getter an item to unbox even if the
            // caller never sets one; unboxing a null selection would throw.
            _sorting.SelectedIndex = 0;
            Controls.Add(_sorting);
        }

        public FileSorting Sorting
        {
            get { return (FileSorting)_sorting.SelectedItem; }
            set { _sorting.SelectedItem = value; }
        }

        public string HelpText
        {
            // The help text has no control of its own here: it is the base dialog's Message, which
            // the constructor passes as empty.
            get { return Message; }
            set { Message = value; }
        }
    }
}
