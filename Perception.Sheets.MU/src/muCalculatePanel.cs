/*
 * Builds the calculation panel in code and passes its two button clicks on as events to the page.
 * Results come in through ShowResults, which formats the calculator's four values and enables the
 * details button. Reset empties the values, disables that button again and restarts the run-down.
 * The progress bar is driven from outside through ProgressBarVisualisation, which clamps each
 * value into the bar's range. CountDownTick lowers the bar by a tenth of its maximum per call
 * until the tenth call sets it to the minimum and rearms the counter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Calculation panel of a page: the Calculate button, the progress bar, and the results (power,
    /// power range, absolute and relative uncertainty) rounded as MUHelper.Round2Number gives them.
    /// After a failed calculation the page's timer calls CountDownTick, which lets the progress bar
    /// run down to its minimum.
    /// </summary>
    public class muCalculatePanel : UserControl
    {
        /// <summary>
        /// Steps in one run-down; with Maximum 100 each step takes 10 off the bar.
        /// </summary>
        private const int COUNTDOWN_TICKS = 10;

        private readonly Label lblTitle;
        private readonly Button btnCalculate;
        private readonly Button btnDetails;
        private readonly ProgressBar progressBar;
        private readonly Label[] lblNames = new Label[4];
        private readonly Label[] lblValues = new Label[4];
        /// <summary>
        /// Starts as DC, so the title shows that type until the property is set.
        /// </summary>
        private CalculationType _calculationType = CalculationType.DC;
        private int _countDown = COUNTDOWN_TICKS;

        public event EventHandler OnCalculationRequest;
        public event EventHandler OnShowDetails;

        public muCalculatePanel()
        {
            lblTitle = new Label { AutoSize = true, Location = new Point(3, 3), Font = new Font(Font, FontStyle.Bold) };
            btnCalculate = new Button { Text = "Calculate", Location = new Point(3, 22), Size = new Size(90, 23) };
            // Stays hidden until ShowDetailsButton shows it, and disabled until ShowResults
            // enables it; Reset disables it again.
            btnDetails = new Button { Text = "Details...", Location = new Point(99, 22), Size = new Size(90, 23), Visible = false, Enabled = false };
            progressBar = new ProgressBar { Location = new Point(195, 22), Size = new Size(200, 23), Minimum = 0, Maximum = 100 };
            Controls.AddRange(new Control[] { lblTitle, btnCalculate, btnDetails, progressBar });
            string[] names = { "P:", "P_Range:", "u:", "w:" };
            for (int i = 0; i < names.Length; i++)
            {
                // Rows lie 22 pixels apart from y = 52, so the fourth row starts at y = 118.
                lblNames[i] = new Label { AutoSize = false, Text = names[i], Location = new Point(3, 52 + 22 * i), Size = new Size(70, 18) };
                lblValues[i] = new Label { AutoSize = false, Location = new Point(75, 52 + 22 * i), Size = new Size(300, 18) };
                Controls.Add(lblNames[i]);
                Controls.Add(lblValues[i]);
            }
            Size = new Size(544, 208);
            btnCalculate.Click += (s, e) => OnCalculationRequest?.Invoke(this, EventArgs.Empty);
            btnDetails.Click += (s, e) => OnShowDetails?.Invoke(this, EventArgs.Empty);
            UpdateTitle();
        }

        [Category("Custom")]
        public CalculationType CalculationType
        {
            get { return _calculationType; }
            // The title is refreshed at once, so a change of type after construction is shown.
            set { _calculationType = value; UpdateTitle(); }
        }

        [Category("Custom")]
        [DefaultValue(false)]
        public bool ShowDetailsButton
        {
            get { return btnDetails.Visible; }
            set { btnDetails.Visible = value; }
        }

        [Category("Custom")]
        [DefaultValue(5)]
        public int MaxDecimalDigitsDisplayed { get; set; } = 5;

        public int ProgressBarMinimum
        {
            get { return progressBar.Minimum; }
        }

        public void ProgressBarVisualisation(int value)
        {
            // Clamping keeps ProgressBar.Value from throwing on values outside Minimum..Maximum,
            // e.g. 120 becomes 100 and -10 becomes 0.
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, value));
        }

        /// <summary>One step of the run-down after a failed calculation; false once it has ended.</summary>
        public bool CountDownTick()
        {
            // From 10 with the bar at 100, nine calls bring the bar down to 10 and return true;
            // the tenth sets the bar to the minimum, resets the counter to 10 and returns false. A
            // bar that starts lower stops at 0 through the clamp.
            _countDown--;
            ProgressBarVisualisation(progressBar.Value - progressBar.Maximum / COUNTDOWN_TICKS);
            if (_countDown > 0)
                return true;
            _countDown = COUNTDOWN_TICKS;
            ProgressBarVisualisation(progressBar.Minimum);
            return false;
        }

        public void ShowResults(Calculator calculator)
        {
            lblValues[0].Text = Format(calculator.P, "W", false);
            lblValues[1].Text = Format(calculator.P_Range, "W", false);
            lblValues[2].Text = Format(calculator.P_Uncertainty_Abs, "W", true);
            // The relative uncertainty is a fraction, so it is scaled to percent first, e.g. 0.012
            // becomes 1.2 before formatting.
            lblValues[3].Text = Format(100 * calculator.P_Uncertainty_Rel, "%", true);
            btnDetails.Enabled = true;
        }

        public void Reset()
        {
            foreach (Label label in lblValues)
                label.Text = string.Empty;
            btnDetails.Enabled = false;
            _countDown = COUNTDOWN_TICKS;
            ProgressBarVisualisation(progressBar.Minimum);
        }

        private string Format(double value, string unit, bool isValueMU)
        {
            // A NaN result leaves its label empty instead of going through the rounding.
            if (double.IsNaN(value))
                return string.Empty;
            string[] s = MUHelper.Round2Number(value, unit, isValueMU, MaxDecimalDigitsDisplayed);
            // Round2Number returns an array of texts; the label shows its third element, a space,
            // then its first element.
            return s[2] + " " + s[0];
        }

        private void UpdateTitle()
        {
            lblTitle.Text = MUHelper.GetCalculationTypeAsString(_calculationType);
        }
    }
}
