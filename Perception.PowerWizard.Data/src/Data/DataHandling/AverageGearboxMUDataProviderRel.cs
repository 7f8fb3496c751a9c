/*
 * Derives the gearbox power uncertainty for a setpoint from a second provider's already computed
 * uncertainty. CalculateMeasurementUncertainty first asks that provider for its uncertainty at the
 * setpoint. Unless the own provider is a vectorial sum, it then replaces the value with the mean
 * power over the averaging window. Finally it divides the other provider's absolute uncertainty,
 * and its statistical and systematic parts, by that value.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using Perception.Interfaces;
using Perception.MU.Calculations;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData.Interfaces;

namespace Perception.PowerWizard.Data.DataHandling
{
    /// <summary>
    /// Needs no recorder settings of its own; every uncertainty figure comes from the
    /// measuring-side provider.
    /// </summary>
    internal class AverageGearboxMUDataProviderRel : MUDataProviderRel
    {
        /// <summary>
        /// Measuring-side provider whose absolute uncertainty and error parts become this
        /// provider's result.
        /// </summary>
        private IPWMUDataProvider _dataProviderPowerMeas;

        public AverageGearboxMUDataProviderRel(IPWDataProvider dataProviderPower, IPWMUDataProvider dataProviderPowerMeasSide)
            : base(dataProviderPower)
        {
            _dataProviderPowerMeas = dataProviderPowerMeasSide;
        }

        internal override bool CalculateMeasurementUncertainty(ISetpoint setpoint, out double relative_Measurement_Uncertainty, out double value, out double absolute_Measurement_Uncertainty, out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            value = GetValue(setpoint.Values, ValueProvider?.Name);

            relative_Measurement_Uncertainty = double.NaN;
            absolute_Measurement_Uncertainty = double.NaN;
            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;
            errorMessage = string.Empty;

            // Must succeed before the provider's Absolute_* properties are read below; on failure
            // its error message is returned unchanged.
            if (!_dataProviderPowerMeas.GetMeasurementUncertainty(setpoint, out double dataProviderPowerMeasRelative_MU, out errorMessage))
            {
                return false;
            }

            // Unless the provider is a vectorial sum, value becomes the mean of the window's power
            // samples. For an unlisted mode the list stays empty and value is 0.
            if (!_provider.SignalType.HasFlag(PWSignalType.VectorialSum))
            {
                List<double> actualPowerValues = new List<double>();

                switch (Preferences.Instance.AveragerSettings.Mode)
                {
                    case PWAveragingMode.TimeTriggerInterval:
                    case PWAveragingMode.TriggerInterval:
                        if (!GetDataAfterTriggerInterval(_provider, setpoint.Time, Preferences.Instance.AveragerSettings.Interval, out actualPowerValues, out List<double> _))
                        {
                            errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_POWER_VALUES;
                            return false;
                        }
                        break;
                    case PWAveragingMode.TimeTriggerIntervalStatistic:
                    case PWAveragingMode.StatisticCycles:
                        if (!GetDataAfterTriggerCycles(_provider, setpoint.Time, Preferences.Instance.AveragerSettings.Samples, out actualPowerValues, out List<double> _))
                        {
                            errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_POWER_VALUES;
                            return false;
                        }
                        break;
                    default:
                        break;
                }

                value = 0;

                foreach (double item in actualPowerValues)
                {
                    value += item;
                }

                if (actualPowerValues.Count > 0)
                {
                    value /= actualPowerValues.Count;
                }
            }

            // The absolute uncertainty is taken over as is, and only the relative figures are
            // rescaled to this value; for example, absolute 5 and value 250 give 0.02.
            absolute_Measurement_Uncertainty = _dataProviderPowerMeas.Absolute_Measurement_Uncertainty;
            relative_Measurement_Uncertainty = absolute_Measurement_Uncertainty / value;
            relative_Statistical_Error = _dataProviderPowerMeas.Absolute_Statistical_Error / value;
            relative_Systematic_Error = _dataProviderPowerMeas.Absolute_Systematic_Error / value;

            return true;
        }

        /// <summary>
        /// Declares the electric and frequency signal flags for this provider.
        /// </summary>
        internal override PWSignalType SignalType => PWSignalType.Electric | PWSignalType.Frequency;
    }
}
