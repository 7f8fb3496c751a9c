using System;
using System.Windows.Forms;
using Perception.Interfaces;
using Perception.PowerWizard.Data;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The measuring step of the offset angle routine: Start runs the acquisition while the
    /// machine turns, Stop ends it and reads the routine's formulas. The measurement is valid
    /// when the cycle master was detected, the mechanical angle turns the right way and the
    /// pole pairs match; the angle at the reference pulse is then the mean mechanical offset.
    /// </summary>
    internal class OffsetAngleWizardMainForm : Form
    {
        internal const string AngleFormula = "Formula.tmpx_γ_off_mech_mean";

        internal readonly Panel startPage1 = new Panel { Dock = DockStyle.Fill, Width = 420, Height = 220 };
        readonly Label _labelStatus = new Label { Dock = DockStyle.Top, Height = 80 };
        readonly Button _buttonStart = new Button { Dock = DockStyle.Top, Text = "Start" };
        readonly Button _buttonStop = new Button { Dock = DockStyle.Top, Text = "Stop", Enabled = false };
        readonly Button _buttonCancel = new Button { Dock = DockStyle.Top, Text = "Cancel", DialogResult = DialogResult.Cancel };
        readonly OffsetAngleForm _offsetAngleForm;

        internal OffsetAngleWizardMainForm(SetupManager setupManager, OffsetAngleForm offsetAngleForm)
        {
            SetupManager = setupManager;
            _offsetAngleForm = offsetAngleForm;
            Text = "Offset angle measurement";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            CancelRequest = true;

            startPage1.Controls.Add(_buttonCancel);
            startPage1.Controls.Add(_buttonStop);
            startPage1.Controls.Add(_buttonStart);
            startPage1.Controls.Add(_labelStatus);
            Controls.Add(startPage1);
            CancelButton = _buttonCancel;

            MeasurementManager = new MeasurementManager(this);
            MeasurementManager.OnRecordingStateChanged += OnRecordingStateChanged;
            _buttonStart.Click += (s, e) => StartMeasurement();
            _buttonStop.Click += (s, e) => StopMeasurement();
            Disposed += (s, e) =>
            {
                MeasurementManager.OnRecordingStateChanged -= OnRecordingStateChanged;
                MeasurementManager.Dispose();
            };
        }

        internal SetupManager SetupManager { get; set; }

        internal MeasurementManager MeasurementManager { get; }

        /// <summary>
        /// The user left without a valid measurement.
        /// </summary>
        internal bool CancelRequest { get; private set; }

        internal bool OffsetAngleValid { get; private set; }

        /// <summary>
        /// The measured offset of the reference pulse (degrees, mechanical).
        /// </summary>
        internal double AngleAtReference { get; private set; } = double.NaN;

        /// <summary>
        /// Resets the page to its start state.
        /// </summary>
        internal void SetUpPages()
        {
            CancelRequest = true;
            OffsetAngleValid = false;
            AngleAtReference = double.NaN;
            _buttonStart.Enabled = true;
            _buttonStop.Enabled = false;
            _labelStatus.Text = string.Format("Turn the machine ({0} pole pairs) at constant speed, then press Start.", SetupManager?.PolePairs);
        }

        void StartMeasurement()
        {
            _buttonStart.Enabled = false;
            _buttonStop.Enabled = true;
            MeasurementManager.StartAcquisition();
        }

        void StopMeasurement()
        {
            _buttonStop.Enabled = false;
            MeasurementManager.StopAcquisition();
            Evaluate();
        }

        void OnRecordingStateChanged(RecordingState state)
        {
            _labelStatus.Text = state.ToString();
        }

        /// <summary>
        /// Reads the routine's results; closes with OK when they are valid.
        /// </summary>
        internal void Evaluate()
        {
            OffsetAngleValid = MeasurementManager.GetDataSourceValues() &&
                               MeasurementManager.CycleMasterDetected &&
                               MeasurementManager.CorrectMechanicalAngleSignal &&
                               MeasurementManager.CorrectNumberOfPolePairs;
            if (OffsetAngleValid)
            {
                AngleAtReference = DataSourceHelper.GetDoubleDataSourceValue(AngleFormula, out string units);
                OffsetAngleValid = !double.IsNaN(AngleAtReference);
            }

            if (OffsetAngleValid)
            {
                CancelRequest = false;
                DialogResult = DialogResult.OK;
                return;
            }

            _labelStatus.Text = string.Format("No valid offset angle: cycle master detected {0}, mechanical angle direction {1}, pole pairs {2} ({3} measured).",
                MeasurementManager.CycleMasterDetected, MeasurementManager.CorrectMechanicalAngleSignal, MeasurementManager.CorrectNumberOfPolePairs, MeasurementManager.PolePairs);
            _buttonStart.Enabled = true;
        }
    }
}
