/*
 * A fixed-layout row of a name label, a right-aligned text box and a units label that holds one
 * speed as a double, NaN until set. Setting Speed stores the number and writes its current-culture
 * text into the box. When Editable is on, every text change in the box is parsed back into the
 * stored speed through MUHelper.ConvertToDouble, so text and number follow each other both ways.
 * The ToolTip text is put on both the box and the name label, and the tooltip component is
 * disposed together with the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>Speed row: name, value and unit. Not editable, it shows the speed the page works out.</summary>
    public class muSpeedControl : UserControl
    {
        private readonly Label lblName;
        private readonly TextBox txtSpeed;
        private readonly Label lblUnits;
        private readonly ToolTip _toolTip = new ToolTip();
        /// <summary>
        /// NaN stands for "no speed"; SpeedAsString turns it into an empty box.
        /// </summary>
        private double _speed = double.NaN;

        public muSpeedControl()
        {
            lblName = new Label { AutoSize = false, Location = new Point(0, 3), Size = new Size(88, 15) };
            txtSpeed = new TextBox { Location = new Point(88, 0), Size = new Size(60, 20), TextAlign = HorizontalAlignment.Right, ReadOnly = true };
            lblUnits = new Label { AutoSize = true, Location = new Point(150, 3) };
            Controls.AddRange(new Control[] { lblName, txtSpeed, lblUnits });
            Size = new Size(181, 21);
            // This handler also runs when the Speed setter writes the text. In the default
            // read-only state the check stops it from touching _speed. When Editable is true,
            // setting Speed writes the text and this handler then replaces _speed with the number
            // parsed from that text.
            txtSpeed.TextChanged += (s, e) =>
            {
                if (!txtSpeed.ReadOnly)
                    _speed = MUHelper.ConvertToDouble(txtSpeed.Text);
            };
            Disposed += (s, e) => _toolTip.Dispose();
        }

        [Category("Custom")]
        public string Label
        {
            get { return lblName.Text; }
            set { lblName.Text = value; }
        }

        [Category("Custom")]
        public Color LabelForeColor
        {
            get { return lblName.ForeColor; }
            set { lblName.ForeColor = value; }
        }

        [Category("Custom")]
        public string Units
        {
            get { return lblUnits.Text; }
            set { lblUnits.Text = value; }
        }

        [Category("Custom")]
        [DefaultValue(false)]
        public bool Editable
        {
            get { return !txtSpeed.ReadOnly; }
            set { txtSpeed.ReadOnly = !value; }
        }

        [Category("Custom")]
        public string ToolTip
        {
            // The box and the name label are always given the same text by the setter, so reading
            // it back from the box is enough.
            get { return _toolTip.GetToolTip(txtSpeed); }
            set
            {
                _toolTip.SetToolTip(txtSpeed, value);
                _toolTip.SetToolTip(lblName, value);
            }
        }

        /// <summary>Speed in Units; NaN when unknown.</summary>
        public double Speed
        {
            get { return _speed; }
            set
            {
                _speed = value;
                txtSpeed.Text = SpeedAsString();
            }
        }

        public string SpeedAsString()
        {
            // Formats with the current culture, so under a comma-decimal culture 2.5 shows as
            // "2,5", the same form a user would type when the box is editable.
            return double.IsNaN(_speed) ? string.Empty : _speed.ToString(CultureInfo.CurrentCulture);
        }
    }
}
