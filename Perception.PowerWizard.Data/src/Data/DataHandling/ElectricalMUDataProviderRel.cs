/*
 * Computes the measurement uncertainty of electrical power from the current, voltage, phase-power,
 * phase-angle and frequency values at a setpoint. GetElectricalSettings turns the electrical MU
 * settings into per-phase lists (recorders, sensors, burden resistors, calibration times and
 * amplifier spans) and into shared ranges and temperatures. CalculateMeasurementUncertainty then
 * builds one Phase per selected phase, reading each list at the same phase index. It combines
 * these phases in MU_ElectricalMultiPhasePower, evaluated at this provider's value. The phase
 * number given to the constructor selects either all phases or a single one. In single-phase mode
 * the list-size check is skipped.
 */
namespace Perception.PowerWizard.Data.DataHandling
{
    #region Using declarations

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using MU.Interfaces;
    using Perception.Core;
    using Perception.MU.Calculations;
    using Perception.MU.Calculations.Calculators;
    using Perception.PowerWizard.Interfaces;
    using Perception.SetpointData.Interfaces;

    using PWDataProvider = Perception.PowerWizard.Interfaces.IPWDataProvider;
    using PWMUDataProvider = Perception.PowerWizard.Interfaces.IPWMUDataProvider;
    using WPSignalType = Perception.PowerWizard.Interfaces.PWSignalType;

    #endregion

    /// <summary>
    /// Class ElectricalMUDataProviderRel.
    /// </summary>
    internal class ElectricalMUDataProviderRel : MUDataProviderRel
    {
        /// <summary>
        /// The mu settings
        /// </summary>
        protected IMUSettingsElectrical _MUSettings;

        /// <summary>
        /// The data providers phases power
        /// </summary>
        protected IReadOnlyList<PWDataProvider> _dataProvidersPhasesPower;

        /// <summary>
        /// The data providers current
        /// </summary>
        protected IReadOnlyList<PWDataProvider> _dataProvidersCurrent;

        /// <summary>
        /// The data providers voltage
        /// </summary>
        protected IReadOnlyList<PWDataProvider> _dataProvidersVoltage;

        /// <summary>
        /// The data providers fi
        /// </summary>
        protected IReadOnlyList<PWDataProvider> _dataProvidersFi;

        /// <summary>
        /// The data provider frequency
        /// </summary>
        protected PWDataProvider _dataProviderFrequency;

        /// <summary>
        /// The phase index
        /// </summary>
        protected int _phaseIdx;

        /// <summary>
        /// Initializes a new instance of the <see cref="ElectricalMUDataProviderRel" /> class.
        /// </summary>
        /// <param name="dataProviderPower">The data provider.</param>
        /// <param name="dataProviderPhasesPower">The data providers phases.</param>
        /// <param name="dataProvidersCurrent">The data providers current.</param>
        /// <param name="dataProvidersVoltage">The data providers voltage.</param>
        /// <param name="dataProvidersFi">The data providers fi.</param>
        /// <param name="dataProviderFrequency">The data provider frequency.</param>
        /// <param name="settingsElectrical">The electrical settings.</param>
        /// <param name="phase">The phase.</param>
        public ElectricalMUDataProviderRel(PWDataProvider dataProviderPower, IReadOnlyList<PWDataProvider> dataProviderPhasesPower, IReadOnlyList<PWDataProvider> dataProvidersCurrent, IReadOnlyList<PWDataProvider> dataProvidersVoltage, IReadOnlyList<PWDataProvider> dataProvidersFi, PWDataProvider dataProviderFrequency, IMUSettingsElectrical settingsElectrical, int phase = 0)
            : base(dataProviderPower)
        {
            // These settings are read by GetElectricalSettings, which does not check them for null
            // itself.
            _MUSettings = settingsElectrical;
            _dataProvidersPhasesPower = dataProviderPhasesPower;
            _dataProvidersCurrent = dataProvidersCurrent;
            _dataProvidersVoltage = dataProvidersVoltage;
            _dataProvidersFi = dataProvidersFi;
            _dataProviderFrequency = dataProviderFrequency;
            // The phase number is 1-based. The default of 0 gives -1, meaning all phases; phase 2
            // gives index 1, and only that phase is calculated.
            _phaseIdx = phase - 1;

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
        /// <returns><c>true</c> if the caluation was successful, <c>false</c> otherwise.</returns>
        internal override bool CalculateMeasurementUncertainty(ISetpoint setpoint, out double relative_Measurement_Uncertainty, out double value, out double absolute_Measurement_Uncertainty, out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            var setpoints = setpoint.Values;
            value = GetValue(setpoints, ((PWMUDataProvider)this).ValueProvider?.Name);

            relative_Measurement_Uncertainty = double.NaN;
            absolute_Measurement_Uncertainty = double.NaN;

            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;
            errorMessage = string.Empty;

            // This check must come before GetElectricalSettings, which dereferences the settings
            // directly.
            if (_MUSettings == null)
            {
                errorMessage = Properties.Resources.IDS_MU_ERROR_NO_MU_SETTINGS;
                return false;
            }
            // Together with value above, this is the value the combined multi-phase calculation is
            // evaluated at.
            double percOfDemand_Value = GetValue(setpoints, ((PWMUDataProvider)this).ValueProvider?.Name);
            // The frequency value is used for a phase only when that phase also has a phase-angle
            // provider.
            double percFreq_Value = GetValue(setpoints, _dataProviderFrequency?.Name);

            List<Recorder> currentRecorders;
            List<RecorderType> currentRecordersType;
            List<BaseVoltageCurrentSensor> currentSensors;
            List<BurdenResistor> burdenResistors;
            List<double> calibrationTimes;
            List<double> currentChannelAmplifierSpans;
            double current_Range;
            double fc;
            double voltage_Range;
            double power_Range;
            double temperature_Max_K;
            double temperature_Min_K;

            // Both this failure path and the one after the calculation prefix the message with the
            // electrical-power label.
            if (!GetElectricalSettings(out currentRecorders, out currentRecordersType, out currentSensors, out burdenResistors, out calibrationTimes, out currentChannelAmplifierSpans, out current_Range, out fc, out voltage_Range, out power_Range, out temperature_Max_K, out temperature_Min_K, out errorMessage))
            {
                errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " +errorMessage;
                return false;
            }

            // In all-phase mode, the number of current recorders sets the number of phases. With a
            // phase index set, only that one index is visited.
            int start = 0;
            int stop = currentRecorders.Count;
            if (_phaseIdx > -1)
            {
                start = _phaseIdx;
                stop = start + 1;
            }

            List<Phase> phases = new List<Phase>();
            for (int phaseIdx = start; phaseIdx < stop; phaseIdx++)
            {
                // The current, voltage and phase-power provider lists are indexed by the same
                // phase index as the settings lists. Their sizes are checked against the recorders
                // only in all-phase mode.
                double percCurrent_Value = GetValue(setpoints, _dataProvidersCurrent[phaseIdx]?.Name);
                double percVoltage_Value = GetValue(setpoints, _dataProvidersVoltage[phaseIdx]?.Name);
                double percPwr_Value = GetValue(setpoints, _dataProvidersPhasesPower[phaseIdx]?.Name);
                double percFi_Value = 0.0;
                double percFreqFi_Value = 0.0;
                // Phase-angle providers are optional per phase. A phase without one gets 0.0 for
                // both the angle and its frequency.
                if (_dataProvidersFi.Count > phaseIdx)
                {
                    percFi_Value = GetValue(setpoints, _dataProvidersFi[phaseIdx]?.Name);
                    percFreqFi_Value = percFreq_Value;
                }

                // The per-phase current range is half of that channel's amplifier span, for
                // example a span of 20 gives 10. The recorder picks the amplifier shunt from this
                // range.
                double current_Range_phase = currentChannelAmplifierSpans[phaseIdx] / 2.0;
                double channelAmplifierShunt = currentRecorders[phaseIdx].GetAmplifierShuntForCurrentRange(current_Range_phase);
                // Each Phase gets both the global current range from the settings and its own
                // channel range.
                Phase phase = new Phase(currentRecordersType[phaseIdx], percCurrent_Value, current_Range, current_Range_phase, channelAmplifierShunt, currentSensors[phaseIdx], calibrationTimes[phaseIdx], burdenResistors[phaseIdx],
                                                                    percFreqFi_Value, fc, percFi_Value, percVoltage_Value, voltage_Range, temperature_Max_K, temperature_Min_K, percPwr_Value, power_Range);
                phases.Add(phase);
            }
            IMeasurement_Uncertainty mu = new MU_ElectricalMultiPhasePower(phases);
            if (!mu.Calculate(percOfDemand_Value, out errorMessage))
            {
                errorMessage = Properties.Resources.IDS_MU_ELECTRICAL_POWER + " - " +errorMessage;
                return false;
            }

            // On success, the four results come straight from the multi-phase calculator.
            relative_Measurement_Uncertainty = mu.Relative_Measurement_Uncertainty;
            absolute_Measurement_Uncertainty = mu.Absolute_Measurement_Uncertainty;
            relative_Statistical_Error = mu.Relative_Statistical_Error;
            relative_Systematic_Error = mu.Relative_Systematic_Error;

            return true;
        }

        /// <summary>
        /// Gets the electrical settings.
        /// </summary>
        /// <param name="currentRecorders">The current recorders.</param>
        /// <param name="currentRecordersType">The current recorder types.</param>
        /// <param name="currentSensors">The current sensors.</param>
        /// <param name="burdenResistors">The burden resistors.</param>
        /// <param name="calibrationTimes">The calibration times.</param>
        /// <param name="currentChannelAmplifierSpans">The current channel amplifier spans.</param>
        /// <param name="current_Range">The current_ range.</param>
        /// <param name="fc">The fc.</param>
        /// <param name="voltage_Range">The voltage_ range.</param>
        /// <param name="power_Range">The power_ range.</param>
        /// <param name="temperature_Max_K">The temperature_ maximum k.</param>
        /// <param name="temperature_Min_K">The temperature_ minimum k.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        ///   <c>true</c> if the settings are valid, <c>false</c> otherwise.
        /// </returns>
        protected bool GetElectricalSettings(out List<Recorder> currentRecorders, out List<RecorderType> currentRecordersType, out List<BaseVoltageCurrentSensor> currentSensors, out List<BurdenResistor> burdenResistors, out List<double> calibrationTimes, out List<double> currentChannelAmplifierSpans, out double current_Range, out double fc, out double voltage_Range, out double power_Range, out double temperature_Max_K, out double temperature_Min_K, out string errorMessage)
        {
            // All lists start empty, and each is filled in settings order, so list index i belongs
            // to phase i.
            currentRecorders = new List<Recorder>();
            currentRecordersType = new List<RecorderType>();
            currentSensors = new List<BaseVoltageCurrentSensor>();
            burdenResistors = new List<BurdenResistor>();
            calibrationTimes = new List<double>();
            currentChannelAmplifierSpans = new List<double>();
            // Spans are halved into ranges, and the power range is their product. For example, a
            // current span of 20 and a voltage span of 800 give ranges of 10 and 400 and a power
            // range of 4000.
            current_Range = _MUSettings.CurrentSpan / 2.0;
            fc = _MUSettings.CurrentFilterFrequency;
            voltage_Range = _MUSettings.VoltageSpan / 2.0;
            power_Range = current_Range * voltage_Range;
            // Converts the ambient temperatures from Celsius to Kelvin, so 25 becomes 298.15.
            temperature_Max_K = _MUSettings.MaxAmbientTemp + 273.15;
            temperature_Min_K = _MUSettings.MinAmbientTemp + 273.15;
            errorMessage = string.Empty;

            IReadOnlyList<RecorderType> muRecorder;
            // Recorders are looked up under Current only; a missing entry or null list
            // leaves no recorders and therefore no phases.
            if (_MUSettings.MURecorders.TryGetValue(WPSignalType.Current, out muRecorder))
            {
                if (muRecorder != null)
                {
                    foreach (RecorderType recorderType in muRecorder)
                    {
                        // None and UserDefined have no recorder model. The first one found returns
                        // false, with the recorder type in the message.
                        if (recorderType != RecorderType.None && recorderType != RecorderType.UserDefined)
                        {
                            currentRecordersType.Add(recorderType);
                            currentRecorders.Add(Recorders.Instance.GetRecorderByType(recorderType));
                        }
                        else
                        {
                            errorMessage = string.Format(Properties.Resources.IDS_MU_ERROR_UNSUPPORTED_RECORDER, recorderType);
                            return false;
                        }
                    }
                }
            }
            IReadOnlyList<IBaseSensor> currentsensors;
            // Current sensors are also looked up under the Current signal type. A missing entry or
            // a null list leaves the list empty.
            if (_MUSettings.Sensors.TryGetValue(WPSignalType.Current, out currentsensors))
            {
                if (currentsensors != null)
                {
                    foreach (IBaseSensor iSensor in currentsensors)
                    {
                        // An entry that is not a BaseVoltageCurrentSensor is added as null. It
                        // still takes its slot, so the indices stay aligned with the phases.
                        currentSensors.Add(iSensor as BaseVoltageCurrentSensor);
                    }
                }
            }

            IReadOnlyList<IBaseSensor> burdensensors = _MUSettings.BurdenResistors;
            if (burdensensors != null)
            {
                foreach (IBaseSensor iSensor in burdensensors)
                {
                    // Burden resistors follow the same rule: an entry of another type is added as
                    // null.
                    burdenResistors.Add(iSensor as BurdenResistor);
                }
            }
            IReadOnlyList<double> calibrationlist = _MUSettings.CTCalibrationTimes;
            if (calibrationlist != null)
            {
                foreach (double calTime in calibrationlist)
                {
                    // Calibration times are copied in order, one per current sensor.
                    calibrationTimes.Add(calTime);
                }
            }
            IReadOnlyList<double> ampSpanlist = _MUSettings.CurrentChannelAmplifierSpans;
            if (ampSpanlist != null)
            {
                foreach (double span in ampSpanlist)
                {
                    currentChannelAmplifierSpans.Add(span);
                }
            }

            // Only in all-phase mode are the list sizes checked. Recorders must match the
            // amplifier spans and the current and voltage providers exactly, and must not
            // outnumber the sensors, burden resistors or phase-power providers. Sensors must not
            // outnumber the calibration times. For example, 3 recorders with 2 amplifier spans
            // fail.
            if (_phaseIdx == -1 && (currentSensors.Count > calibrationTimes.Count || currentRecorders.Count != currentChannelAmplifierSpans.Count || currentRecorders.Count != _dataProvidersCurrent.Count || currentRecorders.Count != _dataProvidersVoltage.Count
                || currentRecorders.Count > currentSensors.Count || currentRecorders.Count > burdenResistors.Count || currentRecorders.Count > _dataProvidersPhasesPower.Count))
            {
                errorMessage = Properties.Resources.IDS_MU_ERROR_LIST_SIZE;
                return false;
            }
            // In single-phase mode, true is returned without any size check.
            return true;
        }
        ///<summary>
        ///Gets the type of the signal.
        ///</summary>
        ///<value>The type of the signal.</value>
        internal override PWSignalType SignalType { get { return PWSignalType.SpecPerDemand | PWSignalType.PowerPerDemand; } }
    }     // ElectricalMUDataProviderRel
}     // Perception.PowerWizard.Data.DataHandling
