using System;
using Perception.MU.Interfaces;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Base of the page calculators: the power, its range and uncertainties, the recorder and the
    /// temperature range. Execute raises the steps a page answers (input signals complete, settings
    /// complete, calculation finished) and reports progress 0..100.
    /// </summary>
    public class Calculator
    {
        public delegate void CheckCompleteEventHandler(object sender, ref bool error, ref string msg, ref string title);
        public delegate void CalculationFinishedEventHandler(object sender, bool error, string msg, string title);
        public delegate void ProgressChangedEventHandler(object sender, int prgbrValue);

        public event EventHandler OnResetOutputs;
        public event ProgressChangedEventHandler onProgressChanged;
        public event CalculationFinishedEventHandler onCalculationFinished;
        public event CheckCompleteEventHandler onInputSignalsComplete;
        public event CheckCompleteEventHandler onSettingsComplete;

        /// <summary>One step of the progress bar, in percent.</summary>
        protected int _progressStep = 1;
        private int _progress;

        protected double _P = double.NaN;
        protected double _P_Range = double.NaN;
        protected double _P_Uncertainty_Abs = double.NaN;
        protected double _P_Uncertainty_Rel = double.NaN;
        protected double _P_Uncertainty_Rel_Stat = double.NaN;
        protected double _P_Uncertainty_Rel_Systematic = double.NaN;

        /// <summary>Power, W</summary>
        public double P
        {
            get { return _P; }
            set { _P = value; }
        }
        /// <summary>Power range, W</summary>
        public double P_Range
        {
            get { return _P_Range; }
            set { _P_Range = value; }
        }
        /// <summary>Absolute power uncertainty, W</summary>
        public double P_Uncertainty_Abs
        {
            get { return _P_Uncertainty_Abs; }
        }
        /// <summary>Relative power uncertainty (fraction of P)</summary>
        public double P_Uncertainty_Rel
        {
            get { return _P_Uncertainty_Rel; }
        }
        /// <summary>Relative statistical part of the power uncertainty</summary>
        public double P_Uncertainty_Rel_Stat
        {
            get { return _P_Uncertainty_Rel_Stat; }
        }
        /// <summary>Relative systematic part of the power uncertainty</summary>
        public double P_Uncertainty_Rel_Systematic
        {
            get { return _P_Uncertainty_Rel_Systematic; }
        }

        public RecorderType SelectedRecorderModel { get; set; }
        public double Temperature_Max_K { get; set; }
        public double Temperature_Min_K { get; set; }

        /// <summary>
        /// Resets the results.
        /// </summary>
        /// <param name="raiseEvent">TRUE: raises the event about resetting data</param>
        public virtual void Reset(bool raiseEvent = true)
        {
            _P = double.NaN;
            _P_Range = double.NaN;
            _P_Uncertainty_Abs = double.NaN;
            _P_Uncertainty_Rel = double.NaN;
            _P_Uncertainty_Rel_Stat = double.NaN;
            _P_Uncertainty_Rel_Systematic = double.NaN;
            SetProgress(0);
            if (raiseEvent)
                OnResetOutputs?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Starts a calculation: the progress begins at 0. Derived calculators do the work.
        /// </summary>
        public virtual bool Execute()
        {
            SetProgress(0);
            return true;
        }

        protected void SetProgress(int value)
        {
            _progress = Math.Max(0, Math.Min(100, value));
            onProgressChanged?.Invoke(this, _progress);
        }

        protected void IncrProgress(int step)
        {
            SetProgress(_progress + step);
        }

        protected virtual void OnInputSignalsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            onInputSignalsComplete?.Invoke(sender, ref error, ref msg, ref title);
        }

        protected virtual void OnSettingsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            onSettingsComplete?.Invoke(sender, ref error, ref msg, ref title);
        }

        protected virtual void OnCalculationFinished(object sender, bool error, string msg, string title)
        {
            onCalculationFinished?.Invoke(sender, error, msg, title);
        }
    }
}
