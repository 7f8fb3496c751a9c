/*
 * Shows the largest longitudinal force, lateral force and bending moment in editable boxes, each
 * beside its load limit, and keeps a result label with their combined share of the limits up to
 * date. The limit properties store the limit, write its label and recompute the result. The load
 * properties read and write the boxes, and the boxes' TextChanged handlers recompute the result.
 * The result comes from TotalErrorPercentage, which sums only loads that have a usable limit, so
 * it stays "-" until a limit above zero is set.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Dialog for the parasitic loads on the torque sensor: the largest longitudinal force, lateral
    /// force and bending moment in use, against the sensor's load limits. The irregularity stress is
    /// the share of the limits in use, in percent (the shares of the three loads add up).
    /// </summary>
    public class IrregularStressDetailedForm : Form
    {
        private readonly TextBox txtLongitudinal;
        private readonly TextBox txtLateral;
        private readonly TextBox txtBending;
        private readonly Label lblLongitudinalLimit;
        private readonly Label lblLateralLimit;
        private readonly Label lblBendingLimit;
        private readonly Label lblTotal;
        /// <summary>
        /// Limits start as NaN, meaning unknown: such a load is left out of the total and its limit
        /// label stays empty.
        /// </summary>
        private double _longitudinalForceLimit = double.NaN;
        private double _lateralForceLimit = double.NaN;
        private double _bendingTorqueLimit = double.NaN;

        public IrregularStressDetailedForm()
        {
            Text = "Irregularity stress";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 170);
            txtLongitudinal = AddRow(0, "Longitudinal force:", "N", out lblLongitudinalLimit);
            txtLateral = AddRow(1, "Lateral force:", "N", out lblLateralLimit);
            txtBending = AddRow(2, "Bending moment:", "Nm", out lblBendingLimit);
            lblTotal = new Label { AutoSize = true, Location = new Point(8, 100) };
            var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(190, 135) };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 135) };
            Controls.AddRange(new Control[] { lblTotal, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            foreach (TextBox box in new[] { txtLongitudinal, txtLateral, txtBending })
                box.TextChanged += (s, e) => ShowTotal();
            ShowTotal();
        }

        public double LongitudinalForceLimit
        {
            get { return _longitudinalForceLimit; }
            // Changing a limit does not touch the text boxes, so ShowTotal is called here rather
            // than through TextChanged.
            set { _longitudinalForceLimit = value; lblLongitudinalLimit.Text = LimitText(value); ShowTotal(); }
        }

        public double LateralForceLimit
        {
            get { return _lateralForceLimit; }
            set { _lateralForceLimit = value; lblLateralLimit.Text = LimitText(value); ShowTotal(); }
        }

        public double BendingTorqueLimit
        {
            get { return _bendingTorqueLimit; }
            set { _bendingTorqueLimit = value; lblBendingLimit.Text = LimitText(value); ShowTotal(); }
        }

        public double LongitudinalMax
        {
            // A NaN from ConvertToDouble drops this load from the total in AddShare.
            get { return MUHelper.ConvertToDouble(txtLongitudinal.Text); }
            // Writing the box raises its TextChanged, which refreshes the result; NaN clears the
            // box.
            set { txtLongitudinal.Text = ValueText(value); }
        }

        public double LateralMax
        {
            get { return MUHelper.ConvertToDouble(txtLateral.Text); }
            set { txtLateral.Text = ValueText(value); }
        }

        public double BendingMax
        {
            get { return MUHelper.ConvertToDouble(txtBending.Text); }
            set { txtBending.Text = ValueText(value); }
        }

        /// <summary>
        /// 100 * sum of load / limit over the loads entered whose limit is known; NaN when none is.
        /// </summary>
        public double TotalErrorPercentage
        {
            get
            {
                double total = 0;
                bool any = false;
                AddShare(LongitudinalMax, _longitudinalForceLimit, ref total, ref any);
                AddShare(LateralMax, _lateralForceLimit, ref total, ref any);
                AddShare(BendingMax, _bendingTorqueLimit, ref total, ref any);
                // Example: 50 N against a 1000 N limit gives 0.05, and -20 N against a 400 N limit
                // gives 0.05 by magnitude. A bending moment with no limit is skipped, so the
                // result is 100 * 0.1 = 10 %.
                return any ? 100 * total : double.NaN;
            }
        }

        private static void AddShare(double load, double limit, ref double total, ref bool any)
        {
            // A limit of zero or below is skipped, which also keeps the division from dividing by
            // zero or producing a negative share.
            if (double.IsNaN(load) || double.IsNaN(limit) || limit <= 0)
                return;
            // Negative loads count by magnitude, so a load's direction never lowers the total.
            total += Math.Abs(load) / limit;
            any = true;
        }

        private TextBox AddRow(int row, string name, string unit, out Label limit)
        {
            // Rows are 28 px apart from y = 10: rows 0, 1 and 2 sit at 10, 38 and 66, above the
            // result label at 100.
            int y = 10 + 28 * row;
            var box = new TextBox { Location = new Point(120, y), Size = new Size(70, 20), TextAlign = HorizontalAlignment.Right };
            limit = new Label { AutoSize = true, Location = new Point(230, y + 3) };
            Controls.Add(new Label { AutoSize = false, Text = name, Location = new Point(8, y + 3), Size = new Size(110, 15) });
            Controls.Add(box);
            Controls.Add(new Label { AutoSize = true, Text = unit, Location = new Point(193, y + 3) });
            Controls.Add(limit);
            return box;
        }

        private static string LimitText(double value)
        {
            return double.IsNaN(value) ? string.Empty : "limit " + value.ToString(CultureInfo.CurrentCulture);
        }

        private static string ValueText(double value)
        {
            return double.IsNaN(value) ? string.Empty : value.ToString(CultureInfo.CurrentCulture);
        }

        private void ShowTotal()
        {
            double total = TotalErrorPercentage;
            // Rounding to two decimals is for display only; TotalErrorPercentage keeps full
            // precision.
            lblTotal.Text = "Result: " + (double.IsNaN(total) ? "-" : Math.Round(total, 2).ToString(CultureInfo.CurrentCulture) + " %");
        }
    }
}
