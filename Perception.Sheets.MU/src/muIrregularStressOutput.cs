/*
 * Read-only value row made of three labels for name, value and unit. Setting RawValue stores the
 * number as given and shows it rounded to two decimals in the current culture. The name and value
 * labels share one tool tip text, and the ToolTip component is disposed when the control is.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>Shows the irregularity stress (parasitic load) the page uses, in percent; NaN shows nothing.</summary>
    public class muIrregularStressOutput : UserControl
    {
        private readonly Label lblName;
        private readonly Label lblValue;
        private readonly Label lblUnit;
        private readonly ToolTip _toolTip = new ToolTip();
        /// <summary>
        /// Kept unrounded, so the getter returns what was set rather than the two-decimal text.
        /// </summary>
        private double _rawValue;

        public muIrregularStressOutput()
        {
            lblName = new Label { AutoSize = false, Location = new Point(0, 4), Size = new Size(63, 15) };
            lblValue = new Label { AutoSize = false, Location = new Point(63, 4), Size = new Size(60, 15), TextAlign = ContentAlignment.TopRight };
            lblUnit = new Label { AutoSize = true, Location = new Point(125, 4) };
            Controls.AddRange(new Control[] { lblName, lblValue, lblUnit });
            Size = new Size(154, 22);
            // The ToolTip component is no child control and is not disposed with the labels, so
            // the Disposed handler does it.
            Disposed += (s, e) => _toolTip.Dispose();
        }

        [Category("Custom")]
        public string VariableName
        {
            get { return lblName.Text; }
            set { lblName.Text = value; }
        }

        [Category("Custom")]
        public string Unit
        {
            get { return lblUnit.Text; }
            set { lblUnit.Text = value; }
        }

        [Category("Custom")]
        public string ToolTip
        {
            // Reads the value label's tip only; the setter keeps both labels the same.
            get { return _toolTip.GetToolTip(lblValue); }
            set
            {
                _toolTip.SetToolTip(lblValue, value);
                _toolTip.SetToolTip(lblName, value);
            }
        }

        [Category("Custom")]
        public double RawValue
        {
            get { return _rawValue; }
            set
            {
                _rawValue = value;
                // Math.Round rounds midpoints to even by default, so 0.125 shows as 0.12 and
                // 3.14159 as 3.14.
                lblValue.Text = double.IsNaN(value) ? string.Empty : Math.Round(value, 2).ToString(CultureInfo.CurrentCulture);
            }
        }
    }
}
