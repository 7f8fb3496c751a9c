/*
 * Edits a temperature interval in two text boxes. ShowValues converts the stored ends to the
 * chosen units and rounds them to two decimals for display. Typing goes the other way through
 * OnTextEntered, which converts each box back and stores it. Each accepted change raises
 * onValueChanged and recolours the caption, which turns red only when marking is on and the entry
 * is invalid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Ambient temperature interval (from .. to) in the chosen units. The values are kept in degrees
    /// Celsius, so changing the units converts what is shown. An entry is valid when both values are
    /// numbers within Minimum/MaximumTemperatureValue (Celsius) and from is not above to.
    /// </summary>
    public class TemperatureControl : UserControl
    {
        private readonly Label lblEntry;
        private readonly TextBox txtFrom;
        private readonly Label lblDash;
        private readonly TextBox txtTo;
        private readonly Label lblUnits;
        /// <summary>
        /// Disposed with the control through the Disposed handler in the constructor.
        /// </summary>
        private readonly ToolTip _toolTip = new ToolTip();
        private TemperatureUnits _units = TemperatureUnits.Celsius;
        /// <summary>
        /// The default interval is 20 .. 30 °C; NaN in either field means that box holds no number.
        /// </summary>
        private double _fromCelsius = 20;
        private double _toCelsius = 30;
        private bool _markMissingInformation;
        private bool _updating;

        public event EventHandler onValueChanged;

        public TemperatureControl()
        {
            lblEntry = new Label { AutoSize = false, Location = new Point(0, 4), Size = new Size(63, 15) };
            txtFrom = new TextBox { Location = new Point(63, 0), Size = new Size(45, 20), TextAlign = HorizontalAlignment.Right };
            lblDash = new Label { AutoSize = true, Location = new Point(109, 4), Text = ".." };
            txtTo = new TextBox { Location = new Point(124, 0), Size = new Size(45, 20), TextAlign = HorizontalAlignment.Right };
            lblUnits = new Label { AutoSize = true, Location = new Point(171, 4) };
            Controls.AddRange(new Control[] { lblEntry, txtFrom, lblDash, txtTo, lblUnits });
            Size = new Size(194, 26);
            // Each handler passes its own field by reference, so one method updates whichever end
            // was typed in.
            txtFrom.TextChanged += (s, e) => OnTextEntered(txtFrom, ref _fromCelsius);
            txtTo.TextChanged += (s, e) => OnTextEntered(txtTo, ref _toCelsius);
            Disposed += (s, e) => _toolTip.Dispose();
            ShowValues();
        }

        [Category("Custom")]
        public string LabelEntry
        {
            get { return lblEntry.Text; }
            set { lblEntry.Text = value; }
        }

        [Category("Custom")]
        public string ToolTip
        {
            get { return _toolTip.GetToolTip(this); }
            set
            {
                // Set on the control and on each of its child controls, since hovering a child
                // would not show the control's own tip.
                _toolTip.SetToolTip(this, value);
                foreach (Control c in Controls)
                    _toolTip.SetToolTip(c, value);
            }
        }

        [Category("Custom")]
        public Color TemperatureForeColor
        {
            get { return txtFrom.ForeColor; }
            set { txtFrom.ForeColor = txtTo.ForeColor = value; }
        }

        /// <summary>Lowest valid temperature, °C.</summary>
        [Category("Custom")]
        public double MinimumTemperaturValue { get; set; } = -273.15;

        /// <summary>Highest valid temperature, °C.</summary>
        [Category("Custom")]
        public double MaximumTemperatureValue { get; set; } = 200;

        [Category("Custom")]
        [DefaultValue(false)]
        public bool MarkMissingInformation
        {
            get { return _markMissingInformation; }
            set { _markMissingInformation = value; UpdateColors(); }
        }

        [Category("Custom")]
        public TemperatureUnits TemperatureUnits
        {
            get { return _units; }
            // Only the display changes; the stored Celsius values stay, so switching units never
            // alters the interval.
            set { _units = value; ShowValues(); }
        }

        /// <summary>Lower temperature in the chosen units.</summary>
        public double TemperatureFrom
        {
            get { return FromCelsius(_fromCelsius, _units); }
            // The value is read in the current units; for example, 68 set while in Fahrenheit
            // stores (68 - 32) * 5 / 9 = 20 °C.
            set { _fromCelsius = ToCelsius(value, _units); ShowValues(); onValueChanged?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>Upper temperature in the chosen units.</summary>
        public double TemperatureTo
        {
            get { return FromCelsius(_toCelsius, _units); }
            set { _toCelsius = ToCelsius(value, _units); ShowValues(); onValueChanged?.Invoke(this, EventArgs.Empty); }
        }

        public double TemperatureFromK
        {
            // Always Kelvin, whatever the chosen units; for example, 20 °C gives 293.15 K.
            get { return _fromCelsius + 273.15; }
        }

        public double TemperatureToK
        {
            get { return _toCelsius + 273.15; }
        }

        public bool IsValidEntry
        {
            get
            {
                // Both ends are checked against the limits in Celsius. With the defaults, 20 .. 30
                // is valid, 30 .. 20 fails the order test, and a NaN end fails.
                return !double.IsNaN(_fromCelsius) && !double.IsNaN(_toCelsius) && _fromCelsius <= _toCelsius
                    && _fromCelsius >= MinimumTemperaturValue && _toCelsius <= MaximumTemperatureValue;
            }
        }

        public void GetTemperaturesCelsius(out double from, out double to)
        {
            from = _fromCelsius;
            to = _toCelsius;
        }

        /// <summary>
        /// Sets both ends at once and raises a single onValueChanged, so listeners never see a
        /// half-updated interval from this call.
        /// </summary>
        public void SetTemperaturesCelsius(double from, double to)
        {
            _fromCelsius = from;
            _toCelsius = to;
            ShowValues();
            onValueChanged?.Invoke(this, EventArgs.Empty);
        }

        internal static double ToCelsius(double value, TemperatureUnits units)
        {
            switch (units)
            {
                case TemperatureUnits.Fahrenheit:
                    return (value - 32) * 5 / 9;
                case TemperatureUnits.Kelvin:
                    return value - 273.15;
                default:
                    return value;
            }
        }

        internal static double FromCelsius(double value, TemperatureUnits units)
        {
            switch (units)
            {
                case TemperatureUnits.Fahrenheit:
                    return value * 9 / 5 + 32;
                case TemperatureUnits.Kelvin:
                    return value + 273.15;
                default:
                    return value;
            }
        }

        private void ShowValues()
        {
            // Writing the boxes raises TextChanged, and without this flag OnTextEntered would
            // parse the rounded display back into Celsius and raise onValueChanged. For example,
            // 20.004 °C shown in Kelvin as 293.15 would come back as 20 °C.
            _updating = true;
            txtFrom.Text = double.IsNaN(_fromCelsius) ? string.Empty : Math.Round(TemperatureFrom, 2).ToString(CultureInfo.CurrentCulture);
            txtTo.Text = double.IsNaN(_toCelsius) ? string.Empty : Math.Round(TemperatureTo, 2).ToString(CultureInfo.CurrentCulture);
            _updating = false;
            lblUnits.Text = _units == TemperatureUnits.Fahrenheit ? "°F" : _units == TemperatureUnits.Kelvin ? "K" : "°C";
            UpdateColors();
        }

        private void OnTextEntered(TextBox box, ref double celsius)
        {
            if (_updating)
                return;
            // A NaN from ConvertToDouble is stored as NaN, which makes the entry invalid rather
            // than keeping the old value.
            double value = MUHelper.ConvertToDouble(box.Text);
            celsius = double.IsNaN(value) ? double.NaN : ToCelsius(value, _units);
            UpdateColors();
            onValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateColors()
        {
            // Only the caption is coloured; the boxes keep TemperatureForeColor.
            lblEntry.ForeColor = _markMissingInformation && !IsValidEntry ? Color.Red : SystemColors.ControlText;
        }
    }
}
