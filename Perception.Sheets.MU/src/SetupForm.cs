/*
 * Shows the MU sheet settings for editing: Fahrenheit, Celsius or Kelvin, a check box for marking
 * missing information, and a read-only folder path. The caller fills the dialog through the three
 * properties, shows it, and reads them back when the result is OK. The form stores nothing beyond
 * its controls. The Open button only opens the folder in the shell, after checking that it exists.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Setup of the MU sheet: the temperature units, whether missing information is marked, and the
    /// MUSetup folder the data sheets and test data are read from (opened in the file browser).
    /// </summary>
    public class SetupForm : Form
    {
        private readonly RadioButton rdFahrenheit;
        private readonly RadioButton rdCelsius;
        private readonly RadioButton rdKelvin;
        private readonly CheckBox chkMarkMissing;
        private readonly TextBox txtLocation;

        public SetupForm()
        {
            Text = "Setup";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 190);
            var grpUnits = new GroupBox { Text = "Temperature units", Location = new Point(8, 8), Size = new Size(404, 50) };
            rdFahrenheit = new RadioButton { Text = "Fahrenheit", Location = new Point(10, 20), AutoSize = true };
            // Celsius stays checked until the caller sets TemperatureUnits.
            rdCelsius = new RadioButton { Text = "Celsius", Location = new Point(140, 20), AutoSize = true, Checked = true };
            rdKelvin = new RadioButton { Text = "Kelvin", Location = new Point(270, 20), AutoSize = true };
            grpUnits.Controls.AddRange(new Control[] { rdFahrenheit, rdCelsius, rdKelvin });
            chkMarkMissing = new CheckBox { Text = "Mark missing information", Location = new Point(10, 68), AutoSize = true };
            // Read-only, so the path changes only through SetupLocation.
            txtLocation = new TextBox { Location = new Point(10, 100), Size = new Size(320, 20), ReadOnly = true };
            var btnOpen = new Button { Text = "Open...", Location = new Point(337, 98) };
            btnOpen.Click += btnOpen_Click;
            var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(256, 155) };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(337, 155) };
            Controls.AddRange(new Control[] { grpUnits, chkMarkMissing, txtLocation, btnOpen, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public string SetupLocation
        {
            get { return txtLocation.Text; }
            set { txtLocation.Text = value; }
        }

        public TemperatureUnits TemperatureUnits
        {
            // Celsius is the fallback: any state where neither Fahrenheit nor Kelvin is checked
            // reads as Celsius.
            get { return rdFahrenheit.Checked ? TemperatureUnits.Fahrenheit : rdKelvin.Checked ? TemperatureUnits.Kelvin : TemperatureUnits.Celsius; }
            set
            {
                // Each button is set from the value, so for the three known units exactly the
                // matching one ends up checked.
                rdFahrenheit.Checked = value == TemperatureUnits.Fahrenheit;
                rdKelvin.Checked = value == TemperatureUnits.Kelvin;
                rdCelsius.Checked = value == TemperatureUnits.Celsius;
            }
        }

        public bool MarkMissingInformation
        {
            get { return chkMarkMissing.Checked; }
            set { chkMarkMissing.Checked = value; }
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            // Directory.Exists is false for an empty or nonexistent path, so the warning also
            // covers an unset location.
            if (!Directory.Exists(SetupLocation))
            {
                MessageBox.Show(this, "Folder '" + SetupLocation + "' does not exist", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Process.Start with a folder path opens it in the system's file browser.
            Process.Start(SetupLocation);
        }
    }
}
