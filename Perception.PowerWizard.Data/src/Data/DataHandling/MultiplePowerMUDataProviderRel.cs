/*
 * Computes the relative measurement uncertainty of an electrical power built from several input
 * uncertainty providers. CalculateMeasurementUncertainty reads the setpoint value, has every input
 * evaluate the same setpoint, then hands the input list to MU_MultiPower and copies its results
 * out. The first failure stops the call with a prefixed message.
 */
using System.Collections.Generic;
using Perception.PowerWizard.Interfaces;
using Perception.MU.Calculations;
using Perception.MU.Interfaces;
using Perception.SetpointData.Interfaces;
using Perception.PowerWizard.Data.Properties;
using Perception.MU.Calculations.Calculators;

namespace Perception.PowerWizard.Data.DataHandling
{
    internal class MultiplePowerMUDataProviderRel : MUDataProviderRel
    {
        IMUSettings _MUSettings;
        /// <summary>
        /// Held as IMeasurement_Uncertainty through list covariance; the loop below casts each item
        /// back to IPWMUDataProvider.
        /// </summary>
        IReadOnlyList<IMeasurement_Uncertainty> _inputs;

        public MultiplePowerMUDataProviderRel(IPWDataProvider dataProvider, IReadOnlyList<IPWMUDataProvider> inputs, IMUSettings settingsMultiPower)
            :base(dataProvider)
        {
            _MUSettings = settingsMultiPower;
            _inputs = inputs;
        }

        internal override bool CalculateMeasurementUncertainty(ISetpoint setpoint, out double relative_Measurement_Uncertainty, out double value, out double absolute_Measurement_Uncertainty, out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            // Set before any check, so value is filled even when the call fails on missing
            // settings or a failed input.
            value = GetValue(setpoint.Values, ValueProvider?.Name);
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

            var setpointvalue = GetValue(setpoint.Values, ValueProvider?.Name);

            foreach (IMeasurement_Uncertainty provider in _inputs)
            {
                // Each input is evaluated for this setpoint before the combined calculation is
                // built from the same list; its own numeric result is discarded.
                if (!(provider as IPWMUDataProvider).GetMeasurementUncertainty(setpoint, out double _, out errorMessage))
                {
                    // Prefixing the input label lets the caller tell an input failure from a
                    // failure of the combined calculation below.
                    errorMessage = Resources.IDS_MU_INPUT + " - " + errorMessage;
                    return false;
                }
            }

            //Calculate MU using input MUs:
            IMeasurement_Uncertainty MultiPower_MeasurementUncertainty = new MU_MultiPower(_inputs);
            {
                if (!MultiPower_MeasurementUncertainty.Calculate(setpointvalue, out errorMessage))
                {
                    errorMessage = Resources.IDS_MU_ELECTRICAL_POWER +
                                   " - " +
                                   errorMessage;
                    return false;
                }
            }

            relative_Measurement_Uncertainty = MultiPower_MeasurementUncertainty.Relative_Measurement_Uncertainty;
            absolute_Measurement_Uncertainty = MultiPower_MeasurementUncertainty.Absolute_Measurement_Uncertainty;
            relative_Statistical_Error = MultiPower_MeasurementUncertainty.Relative_Statistical_Error;
            relative_Systematic_Error = MultiPower_MeasurementUncertainty.Relative_Systematic_Error;

            return true;
        }
        internal override PWSignalType SignalType
        {
            // Fixed regardless of the inputs' own signal types.
            get { return PWSignalType.ElectricalPower; }
        }
    }
}
