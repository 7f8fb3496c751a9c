/*
 * Computes the measurement uncertainty of an averaged efficiency signal from per-sample
 * uncertainty data of every input and output power provider. The sample window comes from the
 * global averager preferences: sample-count modes use GetDataAfterTriggerCycles and seconds modes
 * use GetDataAfterTriggerInterval. Unaveraged efficiency values, and optional efficiency-mode
 * values, are fetched from separate providers and paired with the input and output data by sample
 * index. One MU_Efficiency is built per sample, the results are summed, and the absolute
 * uncertainty is divided by the sample count before the relative uncertainty is taken against the
 * reported value.
 */
using Perception.MU.Calculations;
using Perception.MU.Calculations.Calculators;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.PowerWizard.Data.DataHandling
{
    /// <summary>
    /// The averaged provider goes to the base class; the other providers supply the per-sample data
    /// that is averaged here.
    /// </summary>
    internal class AverageEfficiencyMUDataProviderRel : MUDataProviderRel
    {
        /// <summary>
        /// When null, the calculation stops at once with the no-settings error message.
        /// </summary>
        private IMUSettingsEfficiency _MUSettings;

        private IReadOnlyList<IPWMUDataProvider> _inputs;
        private IReadOnlyList<IPWMUDataProvider> _outputs;
        /// <summary>
        /// Optional; when null, every sample gets NaN as its efficiency-mode value.
        /// </summary>
        private IPWDataProvider _dataProvidersEffMode;

        /// <summary>
        /// Gives the unaveraged efficiency of each sample, which is passed to
        /// MU_Efficiency.Calculate. Its sample count also sets the length of the NaN filler list.
        /// </summary>
        protected IPWDataProvider _dataProviderNoAvg;

        public AverageEfficiencyMUDataProviderRel(IPWDataProvider dataProviderAvg, IPWDataProvider dataProvider, IPWDataProvider dataProviderEffMode, IReadOnlyList<IPWMUDataProvider> inputs, IReadOnlyList<IPWMUDataProvider> outputs, IMUSettingsEfficiency settingsEfficiency) : base(dataProviderAvg)
        {
            _MUSettings = settingsEfficiency;

            _inputs = inputs;
            _outputs = outputs;

            _dataProvidersEffMode = dataProviderEffMode;

            _dataProviderNoAvg = dataProvider;
        }

        internal override bool CalculateMeasurementUncertainty(ISetpoint setpoints, out double relative_Measurement_Uncertainty, out double value, out double absolute_Measurement_Uncertainty, out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            // Taken from the setpoint values under this provider's value-provider name, and
            // overwritten below unless the signal is computed.
            value = GetValue(setpoints.Values, (this as IPWMUDataProvider)?.ValueProvider?.Name);

            // Set to NaN first so that every early return leaves the uncertainty outputs as NaN.
            relative_Measurement_Uncertainty = double.NaN;
            absolute_Measurement_Uncertainty = double.NaN;
            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;
            errorMessage = string.Empty;

            if (_MUSettings == null)
            {
                errorMessage = Resources.IDS_MU_ERROR_NO_MU_SETTINGS;
                return false;
            }

            List<List<IMeasurement_Uncertainty>> inputList = new List<List<IMeasurement_Uncertainty>>();
            List<List<IMeasurement_Uncertainty>> outputList = new List<List<IMeasurement_Uncertainty>>();
            List<double> valuesNoAvg = new List<double>();
            List<double> valuesEfficiencyMode = new List<double>();

            // Both sample-count modes read the same number of trigger cycles,
            // AveragerSettings.Samples, for every provider.
            if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.PW_AVG_MODE_SAMPLE || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.PW_AVG_MODE_SAMPLE_VARIABLE)
            {
                for (int i = 0; i < _inputs.Count; i++)
                {
                    List<IMeasurement_Uncertainty> values = new List<IMeasurement_Uncertainty>();
                    List<double> timestamps;
                    // Each input adds one list, so inputList keeps the same order as _inputs. The
                    // first failure ends the whole calculation.
                    if (!GetDataAfterTriggerCycles(_inputs[i], setpoints.Time, Preferences.Instance.AveragerSettings.Samples, out values, out timestamps))
                    {
                        errorMessage = Resources.IDS_MU_EFFICIENCY + " - " + Resources.IDS_MU_ERROR_NO_INPUT_VALUES;
                        return false;
                    }
                    inputList.Add(values);
                }

                for (int i = 0; i < _outputs.Count; i++)
                {
                    List<IMeasurement_Uncertainty> values = new List<IMeasurement_Uncertainty>();
                    List<double> timestamps;
                    if (!GetDataAfterTriggerCycles(_outputs[i], setpoints.Time, Preferences.Instance.AveragerSettings.Samples, out values, out timestamps))
                    {
                        errorMessage = Resources.IDS_MU_EFFICIENCY + " - " + Resources.IDS_MU_ERROR_NO_OUTPUT_VALUES;
                        return false;
                    }
                    outputList.Add(values);
                }

                if (!GetDataAfterTriggerCycles(_dataProviderNoAvg, setpoints.Time, Preferences.Instance.AveragerSettings.Samples, out valuesNoAvg, out List<double> timestampsValuesNoAvg))
                {
                    errorMessage = Resources.IDS_MU_EFFICIENCY + " - " + Resources.IDS_MU_ERROR_NO_EFFICIENCY_VALUES;
                    return false;
                }

                if (_dataProvidersEffMode != null)
                {
                    if (!GetDataAfterTriggerCycles(_dataProvidersEffMode, setpoints.Time, Preferences.Instance.AveragerSettings.Samples, out valuesEfficiencyMode, out List<double> timestampsValuesEff))
                    {
                        errorMessage = Resources.IDS_MU_EFFICIENCY + " - " + Resources.IDS_MU_ERROR_NO_EFFICIENCY_MODE_VALUES;
                        return false;
                    }
                }
                else
                {
                    // NaN filler of the same length keeps indexing by sampleIdx valid when there
                    // is no efficiency-mode provider.
                    valuesEfficiencyMode = Enumerable.Repeat(double.NaN, valuesNoAvg.Count).ToList();
                }
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.PW_AVG_MODE_SECONDS || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.PW_AVG_MODE_SECONDS_VARIABLE)
            {
                // The seconds modes repeat the same gathering over AveragerSettings.Interval
                // instead of a cycle count.
                for (int i = 0; i < _inputs.Count; i++)
                {
                    List<IMeasurement_Uncertainty> values = new List<IMeasurement_Uncertainty>();
                    List<double> timestamps;
                    if (!GetDataAfterTriggerInterval(_inputs[i], setpoints.Time, Preferences.Instance.AveragerSettings.Interval, out values, out timestamps))
                    {
                        errorMessage = Resources.IDS_MU_EFFICIENCY + " - " + Resources.IDS_MU_ERROR_NO_INPUT_VALUES;
                        return false;
                    }
                    inputList.Add(values);
                }

                for (int i = 0; i < _outputs.Count; i++)
                {
                    List<IMeasurement_Uncertainty> values = new List<IMeasurement_Uncertainty>();
                    List<double> timestamps;
                    if (!GetDataAfterTriggerInterval(_outputs[i], setpoints.Time, Preferences.Instance.AveragerSettings.Interval, out values, out timestamps))
                    {
                        errorMessage = Resources.IDS_MU_EFFICIENCY + " - " + Resources.IDS_MU_ERROR_NO_OUTPUT_VALUES;
                        return false;
                    }
                    outputList.Add(values);
                }

                if (!GetDataAfterTriggerInterval(_dataProviderNoAvg, setpoints.Time, Preferences.Instance.AveragerSettings.Interval, out valuesNoAvg, out List<double> timestampsValuesNoAvg))
                {
                    errorMessage = Resources.IDS_MU_EFFICIENCY + " - " + Resources.IDS_MU_ERROR_NO_EFFICIENCY_VALUES;
                    return false;
                }

                if (_dataProvidersEffMode != null)
                {
                    if (!GetDataAfterTriggerInterval(_dataProvidersEffMode, setpoints.Time, Preferences.Instance.AveragerSettings.Interval, out valuesEfficiencyMode, out List<double> timestampsValuesEff))
                    {
                        errorMessage = Resources.IDS_MU_EFFICIENCY + " - " + Resources.IDS_MU_ERROR_NO_EFFICIENCY_MODE_VALUES;
                        return false;
                    }
                }
                else
                {
                    valuesEfficiencyMode = Enumerable.Repeat(double.NaN, valuesNoAvg.Count).ToList();
                }

            }

            // The efficiency-mode list must have one entry per sample of the first input. A
            // mismatch is reported as missing input values.
            if (valuesEfficiencyMode.Count != inputList[0].Count)
            {
                errorMessage = Resources.IDS_MU_EFFICIENCY + " - " + Resources.IDS_MU_ERROR_NO_INPUT_VALUES;
                return false;
            }

            // Unless the signal is computed, value is rebuilt as the mean of the per-sample
            // efficiencies, so it starts at zero here.
            if (!_provider.SignalType.HasFlag(PWSignalType.SignalType_Computed))
            {
                value = 0;
            }

            // Stays 0 on success, while relative_Statistical_Error is left at NaN.
            relative_Systematic_Error = 0d;

            List<IMeasurement_Uncertainty> flatInputList = inputList.SelectMany(x => x).ToList();
            List<IMeasurement_Uncertainty> flatOutputList = outputList.SelectMany(x => x).ToList();

            // The sample count of the first input sets the stride used to split the flattened
            // lists, so every input and output list is expected to hold this many samples.
            int numSamples = inputList[0].Count;

            List<IMeasurement_Uncertainty> list = new List<IMeasurement_Uncertainty>(numSamples);

            for (int sampleIdx = 0; sampleIdx < numSamples; ++sampleIdx)
            {
                // Picks the element at position sampleIdx of each input's list. For example, with
                // 2 inputs and 3 samples the flat indices run 0..5, and sampleIdx 1 selects
                // indices 1 and 4.
                List<IMeasurement_Uncertainty> flatInputValuesForSample = flatInputList.Select(x => x).Where(index => flatInputList.IndexOf(index) % numSamples == sampleIdx).ToList();
                List<IMeasurement_Uncertainty> flatOutputValuesForSample = flatOutputList.Select(x => x).Where(index => flatOutputList.IndexOf(index) % numSamples == sampleIdx).ToList();

                // Each sample gets its own efficiency uncertainty from that sample's inputs,
                // outputs and efficiency-mode value. It is evaluated at the unaveraged efficiency
                // of the same sample.
                IMeasurement_Uncertainty efficiency = new MU_Efficiency(flatInputValuesForSample, flatOutputValuesForSample, valuesEfficiencyMode[sampleIdx]);
                if (!efficiency.Calculate(valuesNoAvg[sampleIdx], out errorMessage))
                {
                    errorMessage = Resources.IDS_MU_EFFICIENCY + " - " + errorMessage;
                    // A failed sample cancels the result, so both error outputs go back to NaN.
                    relative_Statistical_Error = double.NaN;
                    relative_Systematic_Error = double.NaN;
                    return false;
                }
                if (!_provider.SignalType.HasFlag(PWSignalType.SignalType_Computed))
                {
                    value += efficiency.Value;
                }
                list.Add(efficiency);

            }

            if (!_provider.SignalType.HasFlag(PWSignalType.SignalType_Computed))
            {
                // Mean efficiency. For example, samples of 0.94, 0.95 and 0.96 give 2.85 / 3 =
                // 0.95.
                value = value / numSamples;
            }

            // Combines the per-sample uncertainties as a sum, evaluated at the averaged value.
            IMeasurement_Uncertainty sumEfficiency = new Combined_Measurement_Uncertainty_Sum(list);
            bool flag = sumEfficiency.Calculate(value, out errorMessage);

            if (!flag)
            {
                errorMessage = Resources.IDS_MU_EFFICIENCY + " - " + errorMessage;
                return false;
            }

            // The summed absolute uncertainty is averaged over the samples. For example, a sum of
            // 0.3 over 3 samples gives 0.1, and with a value of 0.95 the relative uncertainty is
            // about 0.105.
            absolute_Measurement_Uncertainty = sumEfficiency.Absolute_Measurement_Uncertainty / numSamples;

            relative_Measurement_Uncertainty = absolute_Measurement_Uncertainty / value;

            return true;
        }

        /// <summary>
        /// Marks this provider as both averaged and an efficiency signal.
        /// </summary>
        internal override PWSignalType SignalType => PWSignalType.SignalType_Avg | PWSignalType.SignalType_Efficiency;
    }
}
