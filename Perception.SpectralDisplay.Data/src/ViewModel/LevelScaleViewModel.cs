using System.ComponentModel;
using System.Windows.Forms;
using Perception.Common;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data.Properties;

namespace Perception.SpectralDisplay.Data.ViewModel
{
    public class LevelScaleViewModel : PropertyChanged, ILevelScalePropertiesViewModel
    {
        private readonly ISpectralDisplayLayout _displayLayout;
        private readonly ISpectralDisplaySetup _displaySetup;
        private readonly ISpectrogramPlotViewModel _spectrogramPlotViewModel;
        private bool _isZAxis;

        public LevelScaleViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup)
        {
            this._displayLayout = displayLayout;
            this._displaySetup = displaySetup;

            HookPropertyChanged(this._displayLayout, this.OnLayoutChanged);
            // YScale is subscribed once here. If the setup later swaps in a new YScale object, its
            // changes are not followed.
            HookPropertyChanged(this._displaySetup?.YScale, this.OnYScaleSetupChanged);
        }
        /// <summary>
        /// Initializes a new Z-Axis instance of the ViewModel class.
        /// </summary>
        public LevelScaleViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectrogramPlotViewModel spectrogramPlotViewModel) : this(displayLayout, displaySetup)
        {
            this._spectrogramPlotViewModel = spectrogramPlotViewModel;
            // Set after the chained constructor has run. It only selects the message wording in
            // CheckValidValue.
            _isZAxis = true;
        }

		protected override void DisposeInternal(bool disposing)
		{
			// The handlers are unhooked after base disposal, using the same possibly-null YScale
			// that was hooked in the constructor.
			base.DisposeInternal(disposing);
			UnhookPropertyChanged(this._displayLayout, this.OnLayoutChanged);
			UnhookPropertyChanged(this._displaySetup?.YScale, this.OnYScaleSetupChanged);
		}

		/// <summary>
		/// Gets or sets a value indicating whether LINEAR Y-axis display style is selected.
		/// </summary>
		public bool IsYAxisStyleLinear
        {
            get => this._displaySetup.YScale.Style == SpectralDisplayYAxisStyle.Linear;
            set
            {
                // Setting false does nothing, since one of the radio-style options is always
                // selected through its own setter.
                if (value)
                    this._displaySetup.YScale.Style = SpectralDisplayYAxisStyle.Linear;
            }
        }

        /// <summary>
        /// Gets the Spectrogram (z-Axis) ViewModel instance.
        /// </summary>
        public ISpectrogramPlotViewModel SpectrogramPlotViewModel => this._spectrogramPlotViewModel;

        /// <summary>
        /// Gets or sets a value indicating whether LOGARITHMIC Y-axis display style is selected.
        /// </summary>
        public bool IsYAxisStyleLogarithmic
        {
            get => this._displaySetup.YScale.Style == SpectralDisplayYAxisStyle.Logarithmic;
            set
            {
                if (value)
                {
                    // The switch is refused if the stored fixed limits would be invalid on a log
                    // axis, for example a minimum of 0 or -120. In that case the style stays as it
                    // was and the user sees an error.
                    if (!this.VerifyYAxis(value, this.IsYAxisFixedScale)) return;

                    this._displaySetup.YScale.Style = SpectralDisplayYAxisStyle.Logarithmic;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether DECIBEL Y-axis display style is selected.
        /// </summary>
        public bool IsYAxisStyleDecibel
        {
            get => this._displaySetup.YScale.Style == SpectralDisplayYAxisStyle.Decibels;
            set
            {
                if (value)
                    this._displaySetup.YScale.Style = SpectralDisplayYAxisStyle.Decibels;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the A-Weighted Display style is selected.
        /// </summary>
        public bool IsYAxisStyleAWeighted
        {
            get => this._displaySetup.YScale.Style == SpectralDisplayYAxisStyle.AWeighted;
            set
            {
                // As with the other style setters, false is ignored. Unlike the log setter, no
                // limit check is made.
                if (value) _displaySetup.YScale.Style = SpectralDisplayYAxisStyle.AWeighted;
            }
        }

        /// <summary>
        /// Gets or sets the number of Y-axis divisions to be displayed.
        /// </summary>
        public int NumberOfYScaleDivisions
        {
            get => this._displayLayout.VerticalDivisions;
            // Only the upper end is clamped, so 250 becomes 100. Zero and negative values pass
            // through as given.
            set => this._displayLayout.VerticalDivisions = System.Math.Min(100, value);
        }

        /// <summary>
        /// Gets a value indicating whether the Number of Y-axis Scale divisions is enabled.
        /// </summary>
        public bool IsNumberOfYScaleDivisionsEnabled => this._displaySetup.YScale.Style == SpectralDisplayYAxisStyle.Linear || this._displaySetup.YScale.Style == SpectralDisplayYAxisStyle.Decibels;

        /// <summary>
        /// Gets or sets a value indicating whether the Y Axis scale is auto scaling.
        /// </summary>
        public bool IsYAxisAutoScale
        {
            get => this._displaySetup.YScale.AutoScale;
            set => this._displaySetup.YScale.AutoScale = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Y Axis scale is fixed.
        /// </summary>
        public bool IsYAxisFixedScale
        {
            get => !this._displaySetup.YScale.AutoScale;
            set
            {
                // Only switching to fixed scale is checked. The stored limits must suit the
                // current style, and switching back to auto is always allowed.
                if (value && !this.VerifyYAxis(this.IsYAxisStyleLogarithmic, value)) return;

                this._displaySetup.YScale.AutoScale = !value;
            }
        }

        /// <summary>
        /// Gets or sets the Y-axis Maximum Fixed Setup value.
        /// </summary>
        public double YAxisMaxValueFixed
        {
            get => this._displaySetup.YScale.MaximumValueFixed;
            set
            {
                // The value is stored only if it passes the check. An invalid entry is dropped,
                // and the bound getter keeps the old limit.
                if (!this.GetValidToValue(value, this.IsYAxisStyleLogarithmic, this.IsYAxisFixedScale, true, out _)) return;

                this._displaySetup.YScale.MaximumValueFixed = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y-axis Minimum Fixed Setup value.
        /// </summary>
        public double YAxisMinValueFixed
        {
            get => this._displaySetup.YScale.MinimumValueFixed;
            set
            {
                if (!this.GetValidFromValue(value, this.IsYAxisStyleLogarithmic, this.IsYAxisFixedScale, true, out _)) return;

                this._displaySetup.YScale.MinimumValueFixed = value;
            }
        }

        /// <summary>
        /// Gets the YUnit string display.
        /// </summary>
        public string YUnit => this._displaySetup.YScale.Style != SpectralDisplayYAxisStyle.Linear && this._displaySetup.YScale.Style != SpectralDisplayYAxisStyle.Logarithmic ? "dB" : Resources.IDS_SpectralDisplay_YUNIT_TECH;

        private void OnYScaleSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The string must match the YScale property name. Every style flag, the
                // divisions-enabled state and the unit are raised together, because a single style
                // change flips two flags.
                case "Style":
                    this.UpdateYAxisStyle();
                    this.NotifyPropertyChanged(nameof(this.YUnit));
                    break;
                // Auto and fixed are two views of one stored flag, so both are raised.
                case "AutoScale":
                    this.NotifyPropertyChanged(nameof(this.IsYAxisAutoScale));
                    this.NotifyPropertyChanged(nameof(this.IsYAxisFixedScale));
                    break;
            }
        }

        private void OnLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Forwards layout changes, including ones made outside this view model, so the
                // bound divisions field refreshes.
                case "VerticalDivisions":
                    this.NotifyPropertyChanged(nameof(this.NumberOfYScaleDivisions));
                    break;
            }
        }

        private bool VerifyYAxis(bool isLog, bool isFixedScale)
        {
            // The minimum is checked before the maximum. The first failure stops the check, so at
            // most one message box is shown.
            if (!this.GetValidFromValue(this.YAxisMinValueFixed, isLog, isFixedScale, true, out _)) return false;
            if (!this.GetValidToValue(this.YAxisMaxValueFixed, isLog, isFixedScale, true, out _)) return false;

            return true;
        }

        private bool GetValidToValue(double value, bool isLog, bool isFixedScale, bool ShowMessage, out double validValue)
        {
            // The fail-safe for a new maximum is the current stored minimum. On a log axis a NaN
            // or non-positive minimum becomes 1, and otherwise a NaN minimum becomes -120.
            var dFailSafe = this._displaySetup.YScale.MinimumValueFixed;
            // This branches on the stored style, not on the isLog argument, so a pending switch to
            // logarithmic still picks its fail-safe from the current style.
            if (this.IsYAxisStyleLogarithmic)
            {
                if (double.IsNaN(dFailSafe) || dFailSafe <= 0) dFailSafe = 1;
            }
            else
            {
                if (double.IsNaN(dFailSafe)) dFailSafe = -120.0D;
            }
            var retValue = this.CheckValidValue(value, dFailSafe, isLog, isFixedScale, ShowMessage, out double resultValue);
            validValue = resultValue;
            return retValue;
        }

        private bool GetValidFromValue(double value, bool isLog, bool isFixedScale, bool ShowMessage, out double validValue)
        {
            // The fail-safe for a new minimum is the current stored maximum. On a log axis a NaN
            // or non-positive maximum becomes 10000, and otherwise a NaN maximum becomes 20.
            var dFailSafe = this._displaySetup.YScale.MaximumValueFixed;
            if (this.IsYAxisStyleLogarithmic)
            {
                if (double.IsNaN(dFailSafe) || dFailSafe <= 0) dFailSafe = 10000;
            }
            else
            {
                if (double.IsNaN(dFailSafe)) dFailSafe = 20.0D;
            }
            var retValue = this.CheckValidValue(value, dFailSafe, isLog, isFixedScale, ShowMessage, out double resultValue);
            validValue = resultValue;
            return retValue;
        }

        /// <summary>
        /// Checks a given value for valid representation. If the given value is invalid, alerts user and returns default value.
        /// </summary>
        /// <param name="dValue">The value.</param>
        /// <param name="dFailSafe">The failSafe value.</param>
        /// <param name="isLog">if set to <c>true</c> [is log].</param>
        /// <param name="isFixedScale">if set to <c>true</c> [is fixed scale].</param>
        /// <param name="bShowMessage">if set to <c>true</c> [b show message].</param>
        /// <param name="result">The result.</param>
        /// <returns>true allowable, false if not and either failSafe value or default value returned.</returns>
        private bool CheckValidValue(double dValue, double dFailSafe, bool isLog, bool isFixedScale, bool bShowMessage, out double result)
        {
            // Limits are not checked in auto-scale mode. The value passes through unchanged and is
            // accepted.
            if (!isFixedScale)
            {
                result = dValue;
                return true;
            }

            var bSetDefault = false;
            if (double.IsNaN(dValue))
            {
                // A NaN entry is swapped for the fail-safe, which is the opposite limit from the
                // caller. The check then runs on that value, and the method returns false so the
                // caller leaves the stored value unchanged.
                dValue = dFailSafe;
                bSetDefault = true;
            }

            // Uses non-short-circuit &, so both sides are evaluated. A NaN input has already been
            // replaced by the fail-safe, so a substituted value of zero or below is still rejected
            // on a log axis.
            if (dValue <= 0 & isLog)
            {
                if (bShowMessage)
                {
                    var message = Resources.IDS_FFT_INVALID_LOG_VALUE_Y;
                    var caption = Resources.IDS_FFT_CAPTION_Y;
                    // On the spectrogram's Z axis the same check reports with level-axis wording
                    // instead of Y-axis wording.
                    if (this._isZAxis)
                    {
                        message = Resources.IDS_FFT_INVALID_LOG_VALUE_LEVEL;
                        caption = Resources.IDS_FFT_CAPTION_LEVEL;
                    }

                    // A null owner is passed. Showing the message box inside a property setter
                    // blocks until the user closes it.
                    PerceptionMessageBox.Show(null, message, caption, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }

                result = dValue;
                return false;
            }

            if (bSetDefault & bShowMessage)
            {
                var message = Resources.IDS_FFT_INVALID_INTEGER_Y;
                var caption = Resources.IDS_FFT_CAPTION_Y;
                if (this._isZAxis)
                {
                    message = Resources.IDS_FFT_INVALID_INTEGER_LEVEL;
                    caption = Resources.IDS_FFT_CAPTION_LEVEL;
                }

                PerceptionMessageBox.Show(null, message, caption, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }

            result = dValue;
            // True only when the caller's value was a number. A substituted fail-safe always
            // reports failure even after the warning has been shown.
            return !bSetDefault;
        }

        private void UpdateYAxisStyle()
        {
            this.NotifyPropertyChanged(nameof(this.IsYAxisStyleLinear));
            this.NotifyPropertyChanged(nameof(this.IsYAxisStyleLogarithmic));
            this.NotifyPropertyChanged(nameof(this.IsYAxisStyleDecibel));
            this.NotifyPropertyChanged(nameof(this.IsYAxisStyleAWeighted));
            this.NotifyPropertyChanged(nameof(this.IsNumberOfYScaleDivisionsEnabled));
        }
    }
}
