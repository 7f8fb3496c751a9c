/*
 * Computes the measurement uncertainty of a power value averaged over several samples taken after
 * the setpoint's trigger, combining several input uncertainty providers. Each input first computes
 * its own uncertainty for the setpoint. The samples of every input and of the total power provider
 * are then fetched over the same window, chosen by the global averager mode. For each sample index
 * the matching sample of every input is grouped into an MU_MultiPower, which is evaluated at that
 * sample's total power. The per-sample results are combined into one uncertainty and scaled to the
 * average.
 */
namespace Perception.PowerWizard.Data.DataHandling
{
    #region Using declarations

    using System.Collections.Generic;
    using System.Linq;

    using Perception.MU.Calculations;
    using Perception.MU.Calculations.Calculators;
    using Perception.MU.Interfaces;
    using Perception.PowerWizard.Interfaces;
    using Perception.SetpointData.Interfaces;

    using PWDataProvider = Perception.PowerWizard.Interfaces.IPWDataProvider;
    using PWMUDataProvider = Perception.PowerWizard.Interfaces.IPWMUDataProvider;

    #endregion

    /// <summary>
    /// Class AverageMultiplePowerMUDataProviderRel.
    /// </summary>
    internal class AverageMultiplePowerMUDataProviderRel : MUDataProviderRel
    {
        /// <summary>
        /// The mu settings
        /// </summary>
        private IMUSettings _MUSettings;

        /// <summary>
        /// The inputs
        /// </summary>
        private IReadOnlyList<IMeasurement_Uncertainty> _inputs;

        /// <summary>
        /// The data provider total power
        /// </summary>
        protected PWDataProvider _dataProviderTotalPower;

        /// <summary>
        /// Initializes a new instance of the <see cref="AverageMultiplePowerMUDataProviderRel" /> class.
        /// </summary>
        /// <param name="dataProviderPowerAvg">The data provider power av generic.</param>
        /// <param name="dataProviderPower">The data provider power.</param>
        /// <param name="inputs">The inputs.</param>
        /// <param name="settingsMultiPower">The settings multi power.</param>
        public AverageMultiplePowerMUDataProviderRel(PWDataProvider dataProviderPowerAvg, PWDataProvider dataProviderPower, IReadOnlyList<PWMUDataProvider> inputs, IMUSettings settingsMultiPower)
            : base(dataProviderPowerAvg)
        {
            // The total power provider is sampled separately from the inputs; its value at sample
            // i is the reference at which the per-sample calculation for sample i is evaluated.
            _dataProviderTotalPower = dataProviderPower;
            _MUSettings = settingsMultiPower;
            _inputs = inputs;
        }

        /// <summary>
        /// Calculates the measurement uncertainty.
        /// </summary>
        /// <param name="setpoint">The setpoint.</param>
        /// <param name="relative_Measurement_Uncertainty">The relative_ measurement_ uncertainty.</param>
        /// <param name="value">The value.</param>
        /// <param name="absolute_Measurement_Uncertainty">The absolute_ measurement_ uncertainty.</param>
        /// <param name="relative_Statistical_Error">The relative_ statistical_ error.</param>
        /// <param name="relative_Systematic_Error">The relative_ systematic_ error.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if the caluclation was successful, <c>false</c> otherwise.</returns>
        internal override bool CalculateMeasurementUncertainty(ISetpoint setpoint, out double relative_Measurement_Uncertainty, out double value, out double absolute_Measurement_Uncertainty, out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            var setpoints = setpoint.Values;
            // This setpoint value is kept as the final value only when the provider's signal type
            // has ReversePowerPerDemand; otherwise it is replaced by the mean of the per-sample
            // values further down.
            value = GetValue(setpoints, ((PWMUDataProvider)this).ValueProvider?.Name);

            // The outputs start as NaN so that every early false return leaves them NaN.
            relative_Measurement_Uncertainty = double.NaN;
            absolute_Measurement_Uncertainty = double.NaN;

            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;
            errorMessage = string.Empty;

            if (_MUSettings == null)
            {
                errorMessage = Properties.Resources.IDS_MU_ERROR_NO_MU_SETTINGS;
                return false;
            }

            double percOfDemand_Value = GetValue(setpoints, ((PWMUDataProvider)this).ValueProvider?.Name);

            // Each input computes its own uncertainty for this setpoint before any sampling. The
            // first failure returns false with that input's error message, and the remaining
            // inputs are not run.
            foreach (IMeasurement_Uncertainty input in _inputs)
            {
                if (!(input as PWMUDataProvider).GetMeasurementUncertainty(setpoint, out _, out errorMessage))
                {
                    return false;
                }
            }

            List<List<IMeasurement_Uncertainty>> inputs = new List<List<IMeasurement_Uncertainty>>();
            List<double> avgPwrs = new List<double>();
            List<double> triggerTimes = new List<double>();
            List<double> powerTriggerTimes;
            // NumberOfDataPoints and EntireDataSet take a sample count after the trigger, while
            // Interval and DecayingInterval take a time span after it. The inputs and the total
            // power use the same window, so index i in each list refers to the same trigger cycle.
            if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.NumberOfDataPoints || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.EntireDataSet)
            {
                for (int i = 0; i < _inputs.Count; i++)
                {
                    List<IMeasurement_Uncertainty> input = new List<IMeasurement_Uncertainty>();
                    // triggerTimes is reassigned for every input, so after the loop it holds the
                    // times returned for the last input; these times label the samples passed to
                    // AddValue.
                    if (!GetDataAfterTriggerCycles(_inputs[i] as PWMUDataProvider, setpoint.Time, Preferences.Instance.AveragerSettings.Samples, out input, out triggerTimes))
                    {
                        errorMessage = "No input values found on dataprovider '" + (_inputs[i] as PWMUDataProvider).Name + "'";
                        return false; ;
                    }

                    inputs.Add(input);
                }
                if (!GetDataAfterTriggerCycles(_dataProviderTotalPower, setpoint.Time, Preferences.Instance.AveragerSettings.Samples, out avgPwrs, out powerTriggerTimes))
                {
                    errorMessage = "No input values found on dataprovider '" + _dataProviderTotalPower.Name + "'";
                    return false; ;
                }
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.Interval || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.DecayingInterval)
            {
                for (int i = 0; i < _inputs.Count; i++)
                {
                    List<IMeasurement_Uncertainty> input = new List<IMeasurement_Uncertainty>();
                    if (!GetDataAfterTriggerInterval(_inputs[i] as PWMUDataProvider, setpoint.Time, Preferences.Instance.AveragerSettings.Interval, out input, out triggerTimes))
                    {
                        errorMessage = "No input values found on dataprovider '" + (_inputs[i] as PWMUDataProvider).Name + "'";
                        return false;
                    }

                    inputs.Add(input);
                }
                if (!GetDataAfterTriggerInterval(_dataProviderTotalPower, setpoint.Time, Preferences.Instance.AveragerSettings.Interval, out avgPwrs, out powerTriggerTimes))
                {
                    errorMessage = "No input values found on dataprovider '" + _dataProviderTotalPower.Name + "'";
                    return false; ;
                }
            }

            // Only the first input's sample count is compared with the total power count, and that
            // count sets the number of loop passes below.
            if (avgPwrs.Count != inputs[0].Count)
            {
                errorMessage = "No input values found on dataprovider '" + _dataProviderTotalPower.Name + "'";
                return false; ;
            }

            if (!_provider.SignalType.HasFlag(PWSignalType.ReversePowerPerDemand))
            {
                // Starts the sum that becomes the mean of the per-sample values.
                value = 0.0;
            }

            relative_Systematic_Error = 0.0;
            List<IMeasurement_Uncertainty> flatInputList = inputs.SelectMany(x => x).ToList();

            int numSamples = inputs[0].Count;

            List<IMeasurement_Uncertainty> measurementUncertainties = new List<IMeasurement_Uncertainty>(numSamples);
            for (int sampleIdx = 0; sampleIdx < numSamples; sampleIdx++)
            {
                //get one sample from each time sample
                List<IMeasurement_Uncertainty> inputs2 = flatInputList.Select(x => x).Where(index => flatInputList.IndexOf(index) % numSamples == sampleIdx).ToList();

                IMeasurement_Uncertainty mu = new MU_MultiPower(inputs2);
                // A failure on any sample also resets both relative errors to NaN before
                // returning.
                if (!mu.Calculate(avgPwrs[sampleIdx], out errorMessage))
                {
                    relative_Statistical_Error = double.NaN;
                    relative_Systematic_Error = double.NaN;
                    return false;
                }

                if (!_provider.SignalType.HasFlag(PWSignalType.ReversePowerPerDemand))
                {
                    value += mu.Value;
                }

                measurementUncertainties.Add(mu);
                // Each sample's result is passed to AddValue together with that sample's trigger
                // time and the setpoint time.
                AddValue(mu.Value, mu.Relative_Measurement_Uncertainty, mu.Absolute_Measurement_Uncertainty, mu.Relative_Statistical_Error, mu.Relative_Systematic_Error, triggerTimes[sampleIdx], setpoint.Time);
            }

            if (!_provider.SignalType.HasFlag(PWSignalType.ReversePowerPerDemand))
            {
                // For example, per-sample values 10, 12 and 14 give an average value of 12.
                value /= numSamples;
            }

            IMeasurement_Uncertainty avgMu = new Combined_Measurement_Uncertainty_Sum(measurementUncertainties); ;

            // The combined uncertainty is evaluated at the final value, which is either the
            // averaged value or the kept setpoint value.
            bool retVal = avgMu.Calculate(value, out errorMessage);
            if (!retVal)
            {
                errorMessage = "Average Multipower - " + errorMessage;
                return false;
            }

            // The combined absolute uncertainty over all samples is divided by the sample count to
            // scale it to the average. The relative uncertainty is then taken against the final
            // value, and a value of 0 yields an infinite or NaN double.
            absolute_Measurement_Uncertainty = avgMu.Absolute_Measurement_Uncertainty / numSamples;
            relative_Measurement_Uncertainty = absolute_Measurement_Uncertainty / value;

            return true;
        }

        /// <summary>
        /// Gets the type of the signal.
        /// </summary>
        /// <value>The type of the signal.</value>
        internal override PWSignalType SignalType { get { return PWSignalType.SpecPerDemand | PWSignalType.PowerPerDemand; } }

    }     // AverageMultiplePowerMUDataProviderRel
}     // Perception.PowerWizard.Data.DataHandling
