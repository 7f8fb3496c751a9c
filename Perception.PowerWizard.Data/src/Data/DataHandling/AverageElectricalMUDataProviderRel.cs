/*
 * Computes the electrical power measurement uncertainty for one setpoint by evaluating every
 * sample in the averaging window, recorder phase by recorder phase.
 * CalculateMeasurementUncertainty reads the window through GetDataAfterTriggerCycles or
 * GetDataAfterTriggerInterval, depending on the averaging mode in Preferences. It builds per-phase
 * current, voltage, power and phase-angle sample lists, plus total power and frequency lists. For
 * each sample index it builds one Phase per selected recorder, evaluates an
 * MU_ElectricalMultiPhasePower against the total power sample and records the point with AddValue.
 * The per-point results are then combined with Combined_Measurement_Uncertainty_Sum and divided by
 * the point count to give the averaged absolute and relative uncertainty.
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
    /// The provider passed as dataProviderPowerAvg goes to the base together with the per-phase
    /// sources. dataProviderPower is kept here and is read sample by sample as the reference power
    /// for each point's calculation.
    /// </summary>
    internal class AverageElectricalMUDataProviderRel : ElectricalMUDataProviderRel
    {
        /// <summary>
        /// Total power source; its window samples are passed to each point's Calculate and must
        /// have as many entries as the first recorder's current samples.
        /// </summary>
        protected IPWDataProvider _dataProviderPower;

        public AverageElectricalMUDataProviderRel(IPWDataProvider dataProviderPowerAvg, IPWDataProvider dataProviderPower, IReadOnlyList<IPWDataProvider> dataProviderPhasesPower, IReadOnlyList<IPWDataProvider> dataProvidersCurrent, IReadOnlyList<IPWDataProvider> dataProvidersVoltage, IReadOnlyList<IPWDataProvider> dataProvidersFi, IPWDataProvider dataProviderFrequency, IMUSettingsElectrical settingsElectrical, int phase = 0)
            : base(dataProviderPowerAvg, dataProviderPhasesPower, dataProvidersCurrent, dataProvidersVoltage, dataProvidersFi, dataProviderFrequency, settingsElectrical, phase)
        {
            _dataProviderPower = dataProviderPower;
        }

        internal override bool CalculateMeasurementUncertainty(ISetpoint setpoint, out double relative_Measurement_Uncertainty, out double value, out double absolute_Measurement_Uncertainty, out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            // Starts from the setpoint's stored value for this provider. It is kept as the result
            // only when the provider's signal is a vectorial sum; otherwise it is replaced by the
            // mean of the per-point values below.
            value = GetValue(setpoint.Values, ValueProvider?.Name);

            // All outputs start as NaN with an empty errorMessage, so every early false return
            // leaves defined but unusable results.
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

            // Reads recorder setup and error figures. The per-phase lists are indexed by the same
            // phase number as the data provider lists, so they must line up with recorders.
            if (!GetElectricalSettings(out List<Recorder> recorders, out List<RecorderType> recorderTypes, out List<BaseVoltageCurrentSensor> voltageSensors, out List<BurdenResistor> burdenResistors, out List<double> intervals, out List<double> amplifierGains, out double currentCalibrtionShunt, out double voltageCalibrationResistance, out double phaseDifference, out double voltageError, out double currentError, out double powerError, out errorMessage))
            {
                return false;
            }

            // A non-negative _phaseIdx restricts the calculation to that one recorder; for
            // example, _phaseIdx 2 gives phaseStart 2 and phaseEnd 3. A negative index covers all
            // recorders. Data is still fetched for every recorder below.
            int phaseStart = 0;
            int phaseEnd = recorders.Count;
            if (_phaseIdx > -1)
            {
                phaseStart = _phaseIdx;
                phaseEnd = phaseStart + 1;
            }

            // Get current, voltage, power and frequency values for the MU-Calculation
            List<List<double>> actualCurrentValues = new List<List<double>>(recorders.Count);
            List<List<double>> actualVoltageValues = new List<List<double>>(recorders.Count);
            List<List<double>> actualPowerValues = new List<List<double>>(recorders.Count);
            List<List<double>> actualFiValues = new List<List<double>>(recorders.Count);
            List<double> actualPowerMeterValues = new List<double>(recorders.Count);
            List<double> actualFrequencyValues = new List<double>(recorders.Count);
            List<double> frequencyAndMeasurementAreas = new List<double>(recorders.Count);


            // Both statistic modes read a fixed number of samples after the trigger at
            // setpoint.Time. Each call overwrites frequencyAndMeasurementAreas, so the list kept
            // is the one from the last fetch in the branch: the frequency provider if there is
            // one, otherwise the total power provider.
            if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.TimeTriggerIntervalStatistic || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.StatisticCycles)
            {
                for (int i = 0; i < recorders.Count; i++)
                {
                    if (!GetDataAfterTriggerCycles(_dataProvidersCurrent[i], setpoint.Time, Preferences.Instance.AveragerSettings.Samples, out List<double> actualCurrentSample, out frequencyAndMeasurementAreas))
                    {
                        errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_CURRENT_VALUES;
                        return false;
                    }

                    actualCurrentValues.Add(actualCurrentSample);

                    if (!GetDataAfterTriggerCycles(_dataProvidersVoltage[i], setpoint.Time, Preferences.Instance.AveragerSettings.Samples, out List<double> actualVoltageSample, out frequencyAndMeasurementAreas))
                    {
                        errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_VOLTAGE_VALUES;
                        return false;
                    }

                    actualVoltageValues.Add(actualVoltageSample);

                    if (!GetDataAfterTriggerCycles(_dataProvidersPhasesPower[i], setpoint.Time, Preferences.Instance.AveragerSettings.Samples, out List<double> actualPowerSample, out frequencyAndMeasurementAreas))
                    {
                        errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_POWER_VALUES;
                        return false;
                    }

                    actualPowerValues.Add(actualPowerSample);

                    // Phases without a phase-angle provider get zeros, one per voltage sample of
                    // that recorder, so the per-phase lists stay the same length.
                    if (_dataProvidersFi.Count > i)
                    {
                        if (!GetDataAfterTriggerCycles(_dataProvidersFi[i], setpoint.Time, Preferences.Instance.AveragerSettings.Samples, out List<double> actualFiSample, out frequencyAndMeasurementAreas))
                        {
                            errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + string.Format(Properties.Resources.IDS_MU_ERROR_NO_PHI_VALUES, SpecialCharactersAndNames.PHI);
                            return false;
                        }

                        actualFiValues.Add(actualFiSample);
                    }
                    else
                    {
                        actualFiValues.Add(Enumerable.Repeat<double>(0, actualVoltageValues[i].Count).ToList());
                    }
                }

                // The total power is fetched once, after the per-phase loop, and a failure ends
                // the calculation in both modes.
                if (!GetDataAfterTriggerCycles(_dataProviderPower, setpoint.Time, Preferences.Instance.AveragerSettings.Samples, out actualPowerMeterValues, out frequencyAndMeasurementAreas))
                {
                    errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_POWER_VALUES;
                    return false;
                }

                if (_dataProviderFrequency != null)
                {
                    if (!GetDataAfterTriggerCycles(_dataProviderFrequency, setpoint.Time, Preferences.Instance.AveragerSettings.Samples, out actualFrequencyValues, out frequencyAndMeasurementAreas))
                    {
                        errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_FREQUENCY_VALUES;
                        return false;
                    }
                }
                else
                {
                    // Without a frequency provider the frequency list is all zeros, sized to the
                    // first recorder's voltage samples.
                    actualFrequencyValues = Enumerable.Repeat<double>(0, actualVoltageValues[0].Count).ToList();
                }
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.TimeTriggerInterval ||
                     Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.TriggerInterval)
            {
                // Interval modes follow the statistic branch step for step but pass the configured
                // Interval instead of a sample count.
                for (int i = 0; i < recorders.Count; i++)
                {
                    if (!GetDataAfterTriggerInterval(_dataProvidersCurrent[i], setpoint.Time, Preferences.Instance.AveragerSettings.Interval, out List<double> actualCurrentSample, out frequencyAndMeasurementAreas))
                    {
                        errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_CURRENT_VALUES;
                        return false;
                    }

                    actualCurrentValues.Add(actualCurrentSample);

                    if (!GetDataAfterTriggerInterval(_dataProvidersVoltage[i], setpoint.Time, Preferences.Instance.AveragerSettings.Interval, out List<double> actualVoltageSample, out frequencyAndMeasurementAreas))
                    {
                        errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_VOLTAGE_VALUES;
                        return false;
                    }

                    actualVoltageValues.Add(actualVoltageSample);

                    if (!GetDataAfterTriggerInterval(_dataProvidersPhasesPower[i], setpoint.Time, Preferences.Instance.AveragerSettings.Interval, out List<double> actualPowerSample, out frequencyAndMeasurementAreas))
                    {
                        errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_POWER_VALUES;
                        return false;
                    }

                    actualPowerValues.Add(actualPowerSample);

                    if (_dataProvidersFi.Count > i)
                    {
                        if (!GetDataAfterTriggerInterval(_dataProvidersFi[i], setpoint.Time, Preferences.Instance.AveragerSettings.Interval, out List<double> actualFiSample, out frequencyAndMeasurementAreas))
                        {
                            errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + string.Format(Properties.Resources.IDS_MU_ERROR_NO_PHI_VALUES, SpecialCharactersAndNames.PHI);
                            return false;
                        }

                        actualFiValues.Add(actualFiSample);
                    }
                    else
                    {
                        actualFiValues.Add(Enumerable.Repeat<double>(0, actualVoltageValues[i].Count).ToList());
                    }
                }

                if (!GetDataAfterTriggerInterval(_dataProviderPower, setpoint.Time, Preferences.Instance.AveragerSettings.Interval, out actualPowerMeterValues, out frequencyAndMeasurementAreas))
                {
                    errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_POWER_VALUES;
                    return false;
                }

                if (_dataProviderFrequency != null)
                {
                    if (!GetDataAfterTriggerInterval(_dataProviderFrequency, setpoint.Time, Preferences.Instance.AveragerSettings.Interval, out actualFrequencyValues, out frequencyAndMeasurementAreas))
                    {
                        errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_FREQUENCY_VALUES;
                        return false;
                    }
                }
                else
                {
                    actualFrequencyValues = Enumerable.Repeat<double>(0, actualVoltageValues[0].Count).ToList();
                }

            }

            // The outer counts must match, with one list per recorder. Only the first recorder's
            // sample count is compared with the voltage, power and total power counts.
            if ((actualCurrentValues.Count != actualVoltageValues.Count) ||
                (actualCurrentValues.Count != actualPowerValues.Count) ||
                (actualCurrentValues[0].Count != actualVoltageValues[0].Count) ||
                (actualCurrentValues[0].Count != actualPowerValues[0].Count) ||
                (actualCurrentValues[0].Count != actualPowerMeterValues.Count))
            {
                errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + Properties.Resources.IDS_MU_ERROR_NO_INPUT_VALUES;
                return false;
            }

            // For non-vectorial-sum providers, value is reset here, becomes the sum of the
            // per-point values in the loop, and then their mean after the loop.
            if (!_provider.SignalType.HasFlag(PWSignalType.VectorialSum))
            {
                value = 0.0;
            }

            // Both error parts are returned as 0 on success; they are set back to NaN only when a
            // point's calculation fails.
            relative_Statistical_Error = 0;
            relative_Systematic_Error = 0;

            // Calculation of electrical measurement uncertainty
            if (actualCurrentValues == null || actualCurrentValues.Count == 0)
            {
                return false;
            }
            if (actualVoltageValues == null || actualVoltageValues.Count == 0)
            {
                return false;
            }
            if (actualCurrentValues[0].Count != actualVoltageValues[0].Count)
            {
                return false;
            }
            // One point per sample index; after the checks above both counts are equal, so this is
            // the first recorder's sample count.
            int measurementPoints = Math.Min(actualCurrentValues[0].Count, actualVoltageValues[0].Count);
            List<IMeasurement_Uncertainty> elecRes = new List<IMeasurement_Uncertainty>(measurementPoints);
            for (int i = 0; i < measurementPoints; i++)
            {
                List<Phase> phases = new List<Phase>();

                // Each selected recorder contributes one Phase, built from its sample at index i
                // and its own recorder type, sensor, interval and burden resistor.
                for (int phaseNo = phaseStart; phaseNo < phaseEnd; phaseNo++)
                {
                    double currentValue = actualCurrentValues[phaseNo][i];
                    double voltageValue = actualVoltageValues[phaseNo][i];
                    double powerValue = actualPowerValues[phaseNo][i];
                    double phaseDifferenceForProvider = 0;
                    double frequencyAndMeasurementAreasValue = 0;
                    // Phase angle and frequency are taken only when this phase has a phase-angle
                    // provider; otherwise both stay 0 for this Phase.
                    if (_dataProvidersFi.Count > phaseNo)
                    {
                        phaseDifferenceForProvider = actualFiValues[phaseNo][i];
                        frequencyAndMeasurementAreasValue = actualFrequencyValues[i];
                    }

                    // The calibration shunt for the current range is half the recorder's amplifier
                    // gain (a gain of 10 gives 5). That value also selects the recorder's
                    // amplifier shunt.
                    double currentCalibrtionShuntForCurrentRange = amplifierGains[phaseNo] / 2;
                    double amplifierShuntForCurrentRange = recorders[phaseNo].GetAmplifierShuntForCurrentRange(currentCalibrtionShuntForCurrentRange);

                    phases.Add(new Phase(recorderTypes[phaseNo], currentValue, currentCalibrtionShunt, currentCalibrtionShuntForCurrentRange, amplifierShuntForCurrentRange, voltageSensors[phaseNo], intervals[phaseNo], burdenResistors[phaseNo], frequencyAndMeasurementAreasValue, voltageCalibrationResistance, phaseDifferenceForProvider, voltageValue, phaseDifference, currentError, powerError, powerValue, voltageError));
                }

                IMeasurement_Uncertainty elecU = new MU_ElectricalMultiPhasePower(phases);

                // Each point is evaluated against the total power sample at the same index. The
                // first failure aborts, returning the calculation's message prefixed by the
                // electrical power label.
                if (!elecU.Calculate(actualPowerMeterValues[i], out errorMessage))
                {
                    errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + errorMessage;
                    relative_Statistical_Error = double.NaN;
                    relative_Systematic_Error = double.NaN;
                    return false;
                }

                if (!_provider.SignalType.HasFlag(PWSignalType.VectorialSum))
                {
                    value += elecU.Value;
                }
                elecRes.Add(elecU);

                // Records the point's value and uncertainty parts together with its
                // measurement-area entry and the setpoint time.
                AddValue(elecU.Value, elecU.Relative_Measurement_Uncertainty, elecU.Absolute_Measurement_Uncertainty
                    , elecU.Relative_Statistical_Error, elecU.Relative_Systematic_Error, frequencyAndMeasurementAreas[i], setpoint.Time);
            }

            if (!_provider.SignalType.HasFlag(PWSignalType.VectorialSum))
            {
                // Mean of the per-point values; for example, 100, 110 and 120 over three points
                // give 110.
                value /= actualCurrentValues[0].Count;
            }

            // All points are combined as a sum here and scaled back to a single point below.
            IMeasurement_Uncertainty combElecU = new Combined_Measurement_Uncertainty_Sum(elecRes);
            bool rc = combElecU.Calculate(value, out errorMessage);
            if (!rc)
            {
                errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " + errorMessage;
                return false;
            }

            // Averaged absolute uncertainty: a combined 30 over 3 points gives 10, and with value
            // 110 the relative uncertainty is about 0.091.
            absolute_Measurement_Uncertainty = combElecU.Absolute_Measurement_Uncertainty / measurementPoints;
            relative_Measurement_Uncertainty = absolute_Measurement_Uncertainty / value;
            return true;
        }

        /// <summary>
        /// Declares the electric and frequency flags as the signal kinds this provider covers.
        /// </summary>
        internal override PWSignalType SignalType => PWSignalType.Electric | PWSignalType.Frequency;
    }
}
