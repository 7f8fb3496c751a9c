/*
 * Shows the torque, speed and power results in a fixed dialog, one ListView row each, with columns
 * for value, range, absolute uncertainty and relative uncertainty in percent. Each result array is
 * indexed by the MechanicalCalculator RESULT_ constants, so every array must be long enough for
 * all four indices. Each number is passed with its unit to MUHelper.Round2Number, and the cell
 * shows the second returned string, a space, then the first.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// The mechanical page's detailed results: value, range, absolute and relative uncertainty of
    /// torque, speed and power (the MechanicalCalculator result arrays).
    /// </summary>
    public class DetailedMechMU : Form
    {
        public DetailedMechMU(double[] torqueResults, double[] speedResults, double[] powerResults)
        {
            Text = "Mechanical power uncertainty - details";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(520, 160);
            var list = new ListView { View = View.Details, FullRowSelect = true, Location = new Point(8, 8), Size = new Size(504, 110) };
            // The first column has an empty header because it holds the row names.
            foreach (string column in new[] { "", "Value", "Range", "Uncertainty", "Uncertainty %" })
                list.Columns.Add(column, 100);
            AddRow(list, "Torque", torqueResults, "Nm");
            AddRow(list, "Speed", speedResults, "RPM");
            AddRow(list, "Power", powerResults, "W");
            var btnClose = new Button { Text = "Close", DialogResult = DialogResult.OK, Location = new Point(437, 128) };
            Controls.Add(list);
            Controls.Add(btnClose);
            // Close serves as both accept and cancel button, so Enter and Escape also close the
            // dialog.
            AcceptButton = CancelButton = btnClose;
        }

        private static void AddRow(ListView list, string name, double[] results, string unit)
        {
            var item = new ListViewItem(name);
            item.SubItems.Add(Format(results[MechanicalCalculator.RESULT_VALUE], unit, false));
            item.SubItems.Add(Format(results[MechanicalCalculator.RESULT_RANGE], unit, false));
            // The flag is true only for the two uncertainty columns and false for value and range.
            item.SubItems.Add(Format(results[MechanicalCalculator.RESULT_UNCERTAINTY_ABS], unit, true));
            // The relative uncertainty is a fraction, so it is scaled by 100 for the percent
            // column: 0.005 becomes 0.5 before rounding.
            item.SubItems.Add(Format(100 * results[MechanicalCalculator.RESULT_UNCERTAINTY_REL], "%", true));
            list.Items.Add(item);
        }

        private static string Format(double value, string unit, bool isValueMU)
        {
            string[] s = MUHelper.Round2Number(value, unit, isValueMU);
            return s[1] + " " + s[0];
        }
    }
}
