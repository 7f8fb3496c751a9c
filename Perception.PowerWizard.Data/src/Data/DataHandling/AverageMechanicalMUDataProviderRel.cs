/*
 * Computes the mechanical power measurement uncertainty for one setpoint by evaluating every
 * torque, speed, frequency and power sample in the averaging window.
 * CalculateMeasurementUncertainty picks the window by the averaging mode in Preferences, reads all
 * four series, checks that their lengths agree and fetches the mechanical sensor settings. Each
 * sample index then gets its own MU_MechanicalPowerSpeedAngle calculation, recorded through
 * AddValue. The points are combined with Combined_Measurement_Uncertainty_Sum and divided by their
 * count to give the averaged uncertainty.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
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
    /// The provider passed as dataProviderPowerAvg goes to the base together with the torque, speed
    /// and frequency sources. dataProviderPower is kept here and supplies the per-sample power.
    /// </summary>
    internal class AverageMechanicalMUDataProviderRel : MechanicalMUDataProviderRel
    {
        protected IPWDataProvider _dataProviderPower;

        public AverageMechanicalMUDataProviderRel(IPWDataProvider dataProviderPowerAvg, IPWDataProvider dataProviderPower, IPWDataProvider dataProviderTorque, IPWDataProvider dataProviderSpeed, IPWDataProvider dataProviderFrequency, IMUSettingsMechanical settingsMechanical, int side = 1)
                    : base(dataProviderPowerAvg, dataProviderTorque, dataProviderSpeed, dataProviderFrequency, settingsMechanical, side)
        {
            _dataProviderPower = dataProviderPower;
        }

        internal override bool CalculateMeasurementUncertainty(ISetpoint setpoint, out double relative_Measurement_Uncertainty, out double value, out double absolute_Measurement_Uncertainty, out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            // Kept as the result only for a vectorial-sum provider; otherwise replaced by the mean
            // of the per-point values.
            value = GetValue(setpoint.Values, ValueProvider?.Name);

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

            // All four series are filled from the same window. The frequency provider is required
            // here, with no zero-filled fallback.
            List<double> torqueValues = new List<double>();
            List<double> speedValues = new List<double>();
            List<double> frequencyValues = new List<double>();
            List<double> actualPowerValues = new List<double>();
            List<double> measurementAreas = new List<double>();

            // Statistic modes read a fixed sample count after the trigger at setpoint.Time.
            // measurementAreas is overwritten by each fetch, so the power fetch, done last,
            // decides its contents.
            if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.TimeTriggerIntervalStatistic || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.StatisticCycles)
            {
                if (!GetDataAfterTriggerCycles(_dataProviderTorque, setpoint.Time, Preferences.Instance.AveragerSettings.Samples, out torqueValues, out measurementAreas))
                {
                    errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_TORQUE_VALUES;
                    return false;
                }

                if (!GetDataAfterTriggerCycles(_dataProviderSpeed, setpoint.Time, Preferences.Instance.AveragerSettings.Samples, out speedValues, out measurementAreas))
                {
                    errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_SPEED_VALUES;
                    return false;
                }

                if (!GetDataAfterTriggerCycles(_dataProviderFrequency, setpoint.Time, Preferences.Instance.AveragerSettings.Samples, out frequencyValues, out measurementAreas))
                {
                    errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_FREQUENCY_VALUES;
                    return false;
                }

                if (!GetDataAfterTriggerCycles(_dataProviderPower, setpoint.Time, Preferences.Instance.AveragerSettings.Samples, out actualPowerValues, out measurementAreas))
                {
                    errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_POWER_VALUES;
                    return false;
                }
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.TimeTriggerInterval || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.TriggerInterval)
            {
                // Interval modes read over the configured Interval after the trigger, in the same
                // order and with the same error labels.
                if (!GetDataAfterTriggerInterval(_dataProviderTorque, setpoint.Time, Preferences.Instance.AveragerSettings.Interval, out torqueValues, out measurementAreas))
                {
                    errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_TORQUE_VALUES;
                    return false;
                }

                if (!GetDataAfterTriggerInterval(_dataProviderSpeed, setpoint.Time, Preferences.Instance.AveragerSettings.Interval, out speedValues, out measurementAreas))
                {
                    errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_SPEED_VALUES;
                    return false;
                }

                if (!GetDataAfterTriggerInterval(_dataProviderFrequency, setpoint.Time, Preferences.Instance.AveragerSettings.Interval, out frequencyValues, out measurementAreas))
                {
                    errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_FREQUENCY_VALUES;
                    return false;
                }

                if (!GetDataAfterTriggerInterval(_dataProviderPower, setpoint.Time, Preferences.Instance.AveragerSettings.Interval, out actualPowerValues, out measurementAreas))
                {
                    errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_POWER_VALUES;
                    return false;
                }
            }

            // All four series must be equally long because they are indexed together per point;
            // for example, 50 torque samples need 50 speed, frequency and power samples.
            if (torqueValues.Count != speedValues.Count || torqueValues.Count != frequencyValues.Count || torqueValues.Count != actualPowerValues.Count)
            {
                errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_INPUT_VALUES;
                return false;
            }

            // Sensor and error settings are read once and shared by every point below.
            GetMechanicalSettings(out RecorderType recorderTypeTorque, out TorqueSensor torqueSensor, out double torqueError, out double freeWheelRatio,
                out double conusRatio, out double statorteethCount, out double rotorteethCount,
                out int statorteethNumber, out TorqueSensor infrarotSensor,
                out double angleRotorAfterRising, out double angleStatorAfterRising, out double relativeSampleRateAccuracy, out double ppreError, out double angleAccuracy, out double angleDelay);

            if (!_provider.SignalType.HasFlag(PWSignalType.VectorialSum))
            {
                value = 0.0;
            }
            // Returned as 0 on success; only a failing point sets them back to NaN.
            relative_Statistical_Error = 0;
            relative_Systematic_Error = 0;


            int measurementPoints = torqueValues.Count;

            List<IMeasurement_Uncertainty> mechRes = new List<IMeasurement_Uncertainty>(torqueValues.Count);

            for (int i = 0; i < measurementPoints; i++)
            {
                // Each point combines its own torque, speed, frequency and power samples with the
                // shared settings.
                IMeasurement_Uncertainty mechU = new MU_MechanicalPowerSpeedAngle(recorderTypeTorque, torqueSensor, torqueValues[i], torqueError, freeWheelRatio, conusRatio,
                                                                                statorteethCount, rotorteethCount, statorteethNumber, infrarotSensor, speedValues[i], angleRotorAfterRising,
                                                                                angleStatorAfterRising, frequencyValues[i], relativeSampleRateAccuracy, actualPowerValues[i], ppreError, angleAccuracy, 50000d);

                // The point's own power sample is the reference. The first failure aborts,
                // returning the message prefixed by the mechanical power label.
                if (!mechU.Calculate(actualPowerValues[i], out errorMessage))
                {
                    errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + errorMessage;
                    relative_Statistical_Error = double.NaN;
                    relative_Systematic_Error = double.NaN;
                    return false;
                }

                if (!_provider.SignalType.HasFlag(PWSignalType.VectorialSum))
                {
                    value += mechU.Value;
                }

                mechRes.Add(mechU);
                // Records each point with its measurement-area entry, taken from the power fetch,
                // and the setpoint time.
                AddValue(mechU.Value, mechU.Relative_Measurement_Uncertainty, mechU.Absolute_Measurement_Uncertainty
                         , mechU.Relative_Statistical_Error, mechU.Relative_Systematic_Error, measurementAreas[i], setpoint.Time);
            }

            if (!_provider.SignalType.HasFlag(PWSignalType.VectorialSum))
            {
                // Mean over the points; for example, 200 and 220 give 210.
                value /= torqueValues.Count;
            }

            IMeasurement_Uncertainty combMechU = new Combined_Measurement_Uncertainty_Sum(mechRes);
            bool rc = combMechU.Calculate(value, out errorMessage);
            if (!rc)
            {
                errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + errorMessage;
                return false;
            }

            // Scales the combined absolute uncertainty back to one point: 40 over 4 points gives
            // 10, and with value 210 the relative uncertainty is about 0.048.
            absolute_Measurement_Uncertainty = combMechU.Absolute_Measurement_Uncertainty / measurementPoints;
            relative_Measurement_Uncertainty = absolute_Measurement_Uncertainty / value;

            return true;
        }

        /// <summary>
        /// Declares the electric and frequency signal flags for this provider.
        /// </summary>
        internal override PWSignalType SignalType => PWSignalType.Electric | PWSignalType.Frequency;
    }
}
