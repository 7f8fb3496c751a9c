/*
 * Collects the offset angle routine's inputs on one page and exposes them as read-only properties.
 * The inputs are the phase voltage source, the mechanical angle signal, the pole pairs and the
 * replace-formulas flag. SetupControl fills the measurement-point list and the defaults. The two
 * radio buttons choose between the measurement-point combo and the three voltage text boxes, and
 * UpdateEnabled keeps only the chosen source editable.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Setup page of the offset angle dialog: where the three phase voltages come from (an
    /// electrical measurement point of the diagram, or three signal names), the mechanical angle
    /// signal, the machine's pole pairs, and whether the routine's formulas replace the stored
    /// ones.
    /// </summary>
    internal class OffsetAngleSetupControl : UserControl
    {
        /// <summary>
        /// Both radio buttons share the table as parent, so checking one unchecks the other.
        /// Handling only this button's CheckedChanged therefore catches a switch in either
        /// direction.
        /// </summary>
        readonly RadioButton _radioConnector = new RadioButton { AutoSize = true, Text = "Measurement point", Checked = true };
        readonly ComboBox _comboBoxConnector = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
        readonly RadioButton _radioSignals = new RadioButton { AutoSize = true, Text = "Signals" };
        readonly TextBox _textBoxU1 = new TextBox { Width = 220 };
        readonly TextBox _textBoxU2 = new TextBox { Width = 220 };
        readonly TextBox _textBoxU3 = new TextBox { Width = 220 };
        readonly TextBox _textBoxYMech = new TextBox { Width = 220 };
        readonly NumericUpDown _numericPolePairs = new NumericUpDown { Minimum = 1, Maximum = 100, Value = 1 };
        readonly CheckBox _checkBoxReplaceFormulas = new CheckBox { AutoSize = true, Text = "Replace formulas" };

        public OffsetAngleSetupControl()
        {
            // Controls fill the two columns left to right, so each pair of Add calls forms one
            // row.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            table.Controls.Add(_radioConnector);
            table.Controls.Add(_comboBoxConnector);
            table.Controls.Add(_radioSignals);
            // The empty label takes the cell beside the Signals button, so the label/control rows
            // that follow stay aligned.
            table.Controls.Add(new Label());
            AddRow(table, "U1", _textBoxU1);
            AddRow(table, "U2", _textBoxU2);
            AddRow(table, "U3", _textBoxU3);
            AddRow(table, "Mechanical angle", _textBoxYMech);
            AddRow(table, "Pole pairs", _numericPolePairs);
            table.Controls.Add(_checkBoxReplaceFormulas);
            Controls.Add(table);
            _radioConnector.CheckedChanged += (s, e) => UpdateEnabled();
            UpdateEnabled();
        }

        static void AddRow(TableLayoutPanel table, string text, Control control)
        {
            table.Controls.Add(new Label { Text = text, AutoSize = true });
            table.Controls.Add(control);
        }

        /// <summary>
        /// Offers the electrical measurement points and shows the pole pairs and default
        /// mechanical angle signal of the configuration.
        /// </summary>
        internal void SetupControl(List<IPWMeasurementPoint> electricalConnectors, int polePairs, string defaultYMech)
        {
            _comboBoxConnector.Items.Clear();
            // A null list is treated as empty: the combo stays empty and the Signals source is
            // selected.
            foreach (IPWMeasurementPoint connector in electricalConnectors ?? new List<IPWMeasurementPoint>())
            {
                _comboBoxConnector.Items.Add(new ComboItem<IPWMeasurementPoint>(connector, connector.Identifier));
            }
            if (_comboBoxConnector.Items.Count > 0)
            {
                _comboBoxConnector.SelectedIndex = 0;
            }
            // With no measurement point to offer, the Signals source is chosen, and the user has
            // to type the three voltage signals.
            _radioConnector.Checked = _comboBoxConnector.Items.Count > 0;
            _radioSignals.Checked = !_radioConnector.Checked;
            // Setting NumericUpDown.Value outside its range throws, so the value is clamped to
            // 1..100 first; for example 0 becomes 1 and 150 becomes 100.
            _numericPolePairs.Value = System.Math.Max(_numericPolePairs.Minimum, System.Math.Min(_numericPolePairs.Maximum, polePairs));
            // A mechanical angle signal already in the box is kept across calls; the default only
            // fills an empty box.
            if (string.IsNullOrEmpty(_textBoxYMech.Text))
            {
                _textBoxYMech.Text = defaultYMech;
            }
            UpdateEnabled();
        }

        void UpdateEnabled()
        {
            _comboBoxConnector.Enabled = _radioConnector.Checked;
            _textBoxU1.Enabled = _textBoxU2.Enabled = _textBoxU3.Enabled = !_radioConnector.Checked;
        }

        internal bool IsConnectorSelected => _radioConnector.Checked;

        /// <summary>
        /// Null when the combo has no selection, as happens when no measurement point was offered.
        /// </summary>
        internal IPWMeasurementPoint SelectedConnector => (_comboBoxConnector.SelectedItem as ComboItem<IPWMeasurementPoint>)?.Value;

        internal string U1 => _textBoxU1.Text;

        internal string U2 => _textBoxU2.Text;

        internal string U3 => _textBoxU3.Text;

        internal string YMech => _textBoxYMech.Text;

        internal int PolePairs => (int)_numericPolePairs.Value;

        internal bool ReplaceFormulas => _checkBoxReplaceFormulas.Checked;
    }
}
