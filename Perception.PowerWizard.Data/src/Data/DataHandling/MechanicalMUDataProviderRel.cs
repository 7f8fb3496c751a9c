/*
 * Computes the mechanical-power measurement uncertainty for one side at a setpoint; the side
 * number is 1-based and defaults to 1. CalculateMeasurementUncertainty reads torque, speed,
 * frequency and the value provider's own signal from the setpoint by provider name.
 * GetMechanicalSettings pulls the recorder, sensor, range and temperature settings for that side
 * from the mechanical MU settings. Both sets of inputs feed an MU_MechanicalPowerSpeedAngle
 * calculator, and its results go back to the base class. The power provider passed to the base
 * constructor is the value provider, so the ID, name and value lookup all follow it.
 */
using Perception.MU.Calculations;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Interfaces;
using System.Collections.Generic;

namespace Perception.PowerWizard.Data.DataHandling
{
    internal class MechanicalMUDataProviderRel : MUDataProviderRel
    {
        #region members

        /// <summary>
        /// Read on every calculation; if it is null, CalculateMeasurementUncertainty fails with the
        /// no-settings message.
        /// </summary>
        protected IMUSettingsMechanical _MUSettings = null;
        protected IPWDataProvider _dataProviderTorque = null;
        protected IPWDataProvider _dataProviderSpeed = null;
        protected IPWDataProvider _dataProviderFrequency = null;
        /// <summary>
        /// Zero-based index into the per-side settings lists: side 1 maps to 0, side 2 to 1.
        /// </summary>
        protected int _sideIdx = 0;
        #endregion

        #region c'tor

        public MechanicalMUDataProviderRel( IPWDataProvider dataProviderPower,
                                            IPWDataProvider dataProviderTorque,
                                            IPWDataProvider dataProviderSpeed,
                                            IPWDataProvider dataProviderFrequency,
                                            IMUSettingsMechanical settingsMechanical,
                                            int side = 1 ) 
            : base( dataProviderPower )
        {
            _MUSettings = settingsMechanical;
            _dataProviderTorque = dataProviderTorque;
            _dataProviderSpeed = dataProviderSpeed;
            _dataProviderFrequency = dataProviderFrequency;
            _sideIdx = side - 1;
        }
        #endregion

        /// <summary>
        /// Outputs start as NaN and the message as empty, so every early return leaves the
        /// uncertainties NaN. Value is read first, so it is set even when the calculation fails.
        /// </summary>
        internal override bool CalculateMeasurementUncertainty( Perception.SetpointData.Interfaces.ISetpoint setpoint,
                                                                out double relative_Measurement_Uncertainty,
                                                                out double value,
                                                                out double absolute_Measurement_Uncertainty,
                                                                out double relative_Statistical_Error,
                                                                out double relative_Systematic_Error,
                                                                out string errorMessage )
        {
            var setpointValues = setpoint.Values;
            // Value and angle both come from the value provider's entry in the setpoint, so the
            // figure passed to Calculate equals the reported value. A missing entry or provider
            // gives NaN.
            value = GetValue( setpointValues, ( (IPWMUDataProvider)this ).ValueProvider?.Name );
            relative_Measurement_Uncertainty = double.NaN;
            absolute_Measurement_Uncertainty = double.NaN;
            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;
            errorMessage = string.Empty;

            if( _MUSettings == null )
            { 
                errorMessage = Properties.Resources.IDS_MU_ERROR_NO_MU_SETTINGS;
                return false;
            }

            RecorderType recorderType;
            TorqueSensor torqueSensor;
            double torque_Nom;
            double torque_RangeMax;
            double torque_RangeMin;
            double torque_Frequency;
            double torque_MeasuringTime;
            int torque_FreqPrescaling;
            TorqueSensor speedSensor;
            double speed_Increments;
            double speed_Precision;
            double irregStress;
            double temperature_Max_K;
            double temperature_Min_K;
            double acquisitionSampleRate;


            GetMechanicalSettings( out recorderType,
                                   out torqueSensor,
                                   out torque_Nom,
                                   out torque_RangeMax,
                                   out torque_RangeMin,
                                   out torque_Frequency,
                                   out torque_MeasuringTime,
                                   out torque_FreqPrescaling,
                                   out speedSensor,
                                   out speed_Increments,
                                   out speed_Precision,
                                   out irregStress,
                                   out temperature_Max_K,
                                   out temperature_Min_K,
                                   out acquisitionSampleRate );
            
            // Each input is looked up by its provider's name. A null provider or an absent entry
            // yields NaN, which is passed to the calculator unchanged.
            double torque = GetValue( setpointValues, _dataProviderTorque?.Name );
            double speed = GetValue( setpointValues, _dataProviderSpeed?.Name );
            double angle = GetValue( setpointValues, ( (IPWMUDataProvider)this ).ValueProvider?.Name );
            double frequency = GetValue( setpointValues, _dataProviderFrequency?.Name );

            IMeasurement_Uncertainty mechanicalUncertainty = new MU_MechanicalPowerSpeedAngle( recorderType, torqueSensor, torque, torque_Nom, torque_RangeMax, 
                                               torque_RangeMin, torque_Frequency, torque_MeasuringTime, torque_FreqPrescaling, speedSensor, speed, speed_Increments,
                                               speed_Precision, frequency, irregStress, angle, temperature_Max_K, temperature_Min_K, acquisitionSampleRate );
            // Calculate fills errorMessage on failure; the message is prefixed with the
            // mechanical-power label before it is returned.
            if( !mechanicalUncertainty.Calculate( angle, out errorMessage ) )
            {
                errorMessage = Properties.Resources.IDS_MU_MECHANICAL_POWER + " - " + errorMessage;
                return false;
            }
            // Only the four uncertainty figures come from the calculator; value stays as read from
            // the setpoint.
            relative_Measurement_Uncertainty = mechanicalUncertainty.Relative_Measurement_Uncertainty;
            absolute_Measurement_Uncertainty = mechanicalUncertainty.Absolute_Measurement_Uncertainty;
            relative_Statistical_Error = mechanicalUncertainty.Relative_Statistical_Error;
            relative_Systematic_Error = mechanicalUncertainty.Relative_Systematic_Error;

            return true;
        }

        /// <summary>
        /// Reads the settings at _sideIdx. Recorder and range lists are indexed directly, while
        /// sensors are looked up with TryGetValue and a count check and stay null when absent.
        /// </summary>
        protected void GetMechanicalSettings( out RecorderType recorderType,
                                              out TorqueSensor torqueSensor,
                                              out double torque_Nom,
                                              out double torque_RangeMax,
                                              out double torque_RangeMin,
                                              out double torque_Frequency,
                                              out double torque_MeasuringTime,
                                              out int torque_FreqPrescaling,
                                              out TorqueSensor speedSensor,
                                              out double speed_Increments,
                                              out double speed_Precision,
                                              out double irregStress,
                                              out double temperature_Max_K,
                                              out double temperature_Min_K,
                                              out double acquisitionSampleRate )
        {
            recorderType = _MUSettings.MURecorders[PWSignalType.ShaftTorque][_sideIdx];

            torqueSensor = null;
            if( _MUSettings.Sensors.TryGetValue( PWSignalType.ShaftTorque, out IReadOnlyList<IBaseSensor> list ) && list.Count > _sideIdx )
                torqueSensor = list[_sideIdx] as TorqueSensor;

            torque_Nom = _MUSettings.NominalTorque[_sideIdx];
            torque_RangeMax = _MUSettings.MaxTorqueRange[_sideIdx];
            torque_RangeMin = _MUSettings.MinTorqueRange[_sideIdx];
            torque_Frequency = _MUSettings.TorqueSensorFrequency[_sideIdx];
            torque_MeasuringTime = _MUSettings.MeasurementTime[_sideIdx];
            torque_FreqPrescaling = _MUSettings.FrequencyPrescaling[_sideIdx];

            speedSensor = null;
            // The speed entry is kept only if it is a TorqueSensor; any other sensor type leaves
            // speedSensor null and speed_Increments NaN.
            if( _MUSettings.Sensors.TryGetValue( PWSignalType.ShaftSpeed, out list ) && list.Count > _sideIdx )
                speedSensor = list[_sideIdx] as TorqueSensor;

            speed_Increments = double.NaN;
            if( speedSensor != null )
            {
                // Pulses per revolution are requested using the nominal torque. The entry for this
                // side is cast to int; if the list has no such entry, speed_Increments stays NaN.
                var increments = speedSensor.GetPulsesPerRevolution( torque_Nom );
                if( increments.Count > _sideIdx )
                    speed_Increments = (int)increments[_sideIdx];
            }

            speed_Precision = _MUSettings.SpeedPrecision[_sideIdx];
            irregStress = _MUSettings.IrregularStress[_sideIdx];
            // Ambient temperatures are converted from Celsius to Kelvin, so 25 becomes 298.15.
            temperature_Max_K = _MUSettings.MaxAmbientTemp + 273.15;
            temperature_Min_K = _MUSettings.MinAmbientTemp + 273.15;
            acquisitionSampleRate = _MUSettings.AcquisitionSampleRateFast;
        }

        /// <summary>
        /// Reports both signal types combined with a bitwise OR.
        /// </summary>
        internal override PWSignalType SignalType => PWSignalType.SpecPerDemand | PWSignalType.PowerPerDemand;
    }
}
