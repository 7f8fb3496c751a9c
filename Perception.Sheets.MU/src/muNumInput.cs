/*
 * Numeric entry row built on TypeDelayTextBox. Each text change recolors the box and the name
 * through UpdateColors at once. The value change is reported only when the text box tells its
 * delayed change, and then only if the parsed value differs from the last one reported. Setting
 * DoubleValue, which Clear and SetDefaultValue also use, writes the text without leaving a change
 * pending, recolors and reports at once through the same comparison. Parsing goes through
 * MUHelper.ConvertToDouble, and NaN or infinite results count as no number.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Numeric input row: the variable's name, the value's text box and the unit. An empty box is a
    /// missing value (NaN); text that is no number is shown in ColorInvalidNumericalEntry. With
    /// MarkMissingInformation set, a missing or invalid value turns the name red. A double-click on the
    /// name puts in the default value, which the page may change through onGetDefaultValue.
    /// </summary>
    public class muNumInput : UserControl
    {
        /// <summary>
        /// The handler may overwrite the value passed by reference; whatever it leaves there is put
        /// in the box.
        /// </summary>
        public delegate void GetDefaultValueEventHandler(ref double defaultValue);

        private readonly Label lblVariable;
        private readonly TypeDelayTextBox txtValue;
        private readonly Label lblUnit;
        private readonly ToolTip _toolTip = new ToolTip();
        private bool _markMissingInformation;
        /// <summary>
        /// Starts at NaN, so a box that is still empty when its first change is told raises no
        /// onValueChanged.
        /// </summary>
        private double _lastValue = double.NaN;

        public event EventHandler onValueChanged;
        public event GetDefaultValueEventHandler onGetDefaultValue;

        public muNumInput()
        {
            lblVariable = new Label { AutoSize = false, Location = new Point(0, 3), Size = new Size(63, 15) };
            txtValue = new TypeDelayTextBox { Location = new Point(63, 0), Size = new Size(60, 20), TextAlign = HorizontalAlignment.Right };
            lblUnit = new Label { AutoSize = true, Location = new Point(125, 3) };
            Controls.Add(lblVariable);
            Controls.Add(txtValue);
            Controls.Add(lblUnit);
            Size = new Size(160, 20);
            // Value reports wait for the delay, while the colors below follow every keystroke.
            txtValue.DelayedTextChanged += (s, e) => OnEntryChanged();
            txtValue.TextChanged += (s, e) => UpdateColors();
            lblVariable.DoubleClick += (s, e) => SetDefaultValue();
            Disposed += (s, e) => _toolTip.Dispose();
        }

        [Category("Custom")]
        public string VariableName
        {
            get { return lblVariable.Text; }
            set { lblVariable.Text = value; }
        }

        [Category("Custom")]
        public string Unit
        {
            get { return lblUnit.Text; }
            set { lblUnit.Text = value; }
        }

        [Category("Custom")]
        [DefaultValue(true)]
        public bool ShowUnits
        {
            get { return lblUnit.Visible; }
            set { lblUnit.Visible = value; }
        }

        [Category("Custom")]
        public string ToolTip
        {
            get { return _toolTip.GetToolTip(txtValue); }
            set
            {
                _toolTip.SetToolTip(txtValue, value);
                _toolTip.SetToolTip(lblVariable, value);
            }
        }

        [Category("Custom")]
        public double DefaultValue { get; set; } = double.NaN;

        /// <summary>Milliseconds of quiet typing before the value counts as changed.</summary>
        [Category("Custom")]
        public int Delay
        {
            get { return txtValue.Delay; }
            set { txtValue.Delay = value; }
        }

        [Category("Custom")]
        public Color ColorInvalidNumericalEntry { get; set; } = Color.Salmon;

        [Category("Custom")]
        public Color ColorUnacceptedEntry { get; set; } = Color.LightYellow;

        [Category("Custom")]
        public Color ColorUnacceptedEntryLabel { get; set; } = Color.Red;

        [Category("Custom")]
        public int Left_OutputValue
        {
            get { return txtValue.Left; }
            set
            {
                txtValue.Left = value;
                // The name takes the full width left of the box, and the unit sits 2 pixels right
                // of it, e.g. Left 80 with width 60 puts the unit at 142.
                lblVariable.Width = value;
                lblUnit.Left = txtValue.Right + 2;
            }
        }

        [Category("Custom")]
        public int Width_OutputValue
        {
            get { return txtValue.Width; }
            set
            {
                txtValue.Width = value;
                lblUnit.Left = txtValue.Right + 2;
            }
        }

        [Category("Custom")]
        [DefaultValue(false)]
        public bool MarkMissingInformation
        {
            get { return _markMissingInformation; }
            set { _markMissingInformation = value; UpdateColors(); }
        }

        /// <summary>The text of the value's box.</summary>
        [Browsable(false)]
        public override string Text
        {
            get { return txtValue.Text; }
            // Uses the normal text path, so unlike DoubleValue the change is told only after the
            // delay, Enter or leaving the box.
            set { txtValue.Text = value; }
        }

        /// <summary>The value; NaN while the box is empty or holds no number.</summary>
        public double DoubleValue
        {
            get
            {
                double value;
                return TryParse(txtValue.Text, out value) ? value : double.NaN;
            }
            set
            {
                // SetTextSilently leaves no change pending, so no delayed event follows; the
                // report comes from OnEntryChanged right below.
                txtValue.SetTextSilently(double.IsNaN(value) ? string.Empty : value.ToString(System.Globalization.CultureInfo.CurrentCulture));
                UpdateColors();
                OnEntryChanged();
            }
        }

        /// <summary>True when the box holds a number.</summary>
        public bool IsValidEntry
        {
            get
            {
                double value;
                return TryParse(txtValue.Text, out value);
            }
        }

        /// <summary>Empties the box.</summary>
        public void Clear()
        {
            DoubleValue = double.NaN;
        }

        /// <summary>Puts in the default value as the page gives it.</summary>
        public void SetDefaultValue()
        {
            double value = DefaultValue;
            onGetDefaultValue?.Invoke(ref value);
            DoubleValue = value;
        }

        private static bool TryParse(string text, out double value)
        {
            // Starts as NaN, so every false return leaves value at NaN.
            value = double.NaN;
            if (string.IsNullOrWhiteSpace(text))
                return false;
            try
            {
                // Only a FormatException counts as no number here; other exceptions from the
                // conversion are not caught.
                value = MUHelper.ConvertToDouble(text);
            }
            catch (FormatException)
            {
                return false;
            }
            // A conversion that yields NaN or infinity counts as invalid, as an empty box does.
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        private void OnEntryChanged()
        {
            double value = DoubleValue;
            // Equals, unlike ==, treats NaN as equal to NaN, so clearing an already empty box
            // reports nothing a second time.
            if (value.Equals(_lastValue))
                return;
            _lastValue = value;
            onValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateColors()
        {
            bool empty = string.IsNullOrWhiteSpace(txtValue.Text);
            bool valid = IsValidEntry;
            // Order of precedence: text that is no number always gets the invalid color, an empty
            // box gets the unaccepted color only with MarkMissingInformation, and everything else
            // gets the normal window color.
            txtValue.BackColor = !empty && !valid ? ColorInvalidNumericalEntry
                : _markMissingInformation && empty ? ColorUnacceptedEntry
                : SystemColors.Window;
            // The name turns red for an empty box and for text that is no number alike, but only
            // with MarkMissingInformation.
            lblVariable.ForeColor = _markMissingInformation && !valid ? ColorUnacceptedEntryLabel : SystemColors.ControlText;
        }
    }
}
