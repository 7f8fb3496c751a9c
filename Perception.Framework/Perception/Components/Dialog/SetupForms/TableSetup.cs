/*
 * Provides a settings panel for a user table's row count, column count and row heading. It pairs
 * two NumericUpDown boxes and a drop-down list of every RowHeadingSelection value, each with a
 * label. The count setters clamp the value a caller gives into each box's range, so an
 * out-of-range value becomes the nearest bound instead of being rejected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Components.Dialog.SetupForms
{
    /// <summary>Edits the size of a user table (rows, columns) and its row heading.</summary>
    public class TableSetup : UserControl
    {
        private readonly NumericUpDown _rows = new NumericUpDown { Minimum = 1, Maximum = 100000, Location = new Point(110, 8) };
        private readonly NumericUpDown _columns = new NumericUpDown { Minimum = 1, Maximum = 1000, Location = new Point(110, 36) };
        private readonly ComboBox _heading = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 64) };

        public TableSetup()
        {
            Controls.Add(new Label { Text = "Rows", Location = new Point(8, 10), AutoSize = true });
            Controls.Add(new Label { Text = "Columns", Location = new Point(8, 38), AutoSize = true });
            Controls.Add(new Label { Text = "Row heading", Location = new Point(8, 66), AutoSize = true });
            // Enum.GetValues yields the values in order (None, Numbers, Names) and boxes them as
            // the enum type, so the RowHeading getter can cast SelectedItem straight back.
            foreach (RowHeadingSelection value in Enum.GetValues(typeof(RowHeadingSelection)))
                _heading.Items.Add(value);
            _heading.SelectedItem = RowHeadingSelection.None;
            Controls.Add(_rows);
            Controls.Add(_columns);
            Controls.Add(_heading);
        }

        public int RowCount
        {
            get { return (int)_rows.Value; }
            // NumericUpDown throws when Value is set outside Minimum..Maximum, so the value is
            // clamped first: 0 becomes 1 and 200000 becomes 100000.
            set { _rows.Value = Math.Max(_rows.Minimum, Math.Min(_rows.Maximum, value)); }
        }

        public int ColumnCount
        {
            get { return (int)_columns.Value; }
            set { _columns.Value = Math.Max(_columns.Minimum, Math.Min(_columns.Maximum, value)); }
        }

        public RowHeadingSelection RowHeading
        {
            get { return (RowHeadingSelection)_heading.SelectedItem; }
            set { _heading.SelectedItem = value; }
        }
    }
}
