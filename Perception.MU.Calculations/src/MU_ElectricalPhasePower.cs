/*
 * Estimates the measurement uncertainty of power on a single electrical phase from its parts: an
 * optional current sensor, the electrical amplifier and an optional burden resistor.
 * DoPhaseMUCalculation evaluates each part in turn, with the sensor and burden resistor at Current
 * and the amplifier at Power. It then joins two of them in a
 * Combined_Measurement_Uncertainty_Product evaluated at Power, and Calculate copies that product's
 * relative errors out. When a burden resistor is set, the sensor result goes into the burden
 * resistor part instead of straight into the product. Any failing step returns false with a
 * message naming the part that failed.
 */
using System.Collections.Generic;
using Perception.MU.Calculations.Properties;
using Perception.MU.Interfaces;

namespace Perception.MU.Calculations
{
    public class MU_ElectricalPhasePower : Base_Measurement_Uncertainty
    {
        #region Properties

        /// <summary>
        /// These initializers give starting values, but the constructor shown assigns all four, so
        /// for objects built through it the passed arguments win.
        /// </summary>
        private double Current_Range_Recorder { get; set; } = 1;

        private double Current_Amplifier_Shunt { get; set; } = 0.33;

        /// <summary>
        /// Kelvin bounds: 293.15 K is 20 °C and 303.15 K is 30 °C.
        /// </summary>
        private double Temperature_Min_K { get; set; } = 293.15;
        private double Temperature_Max_K { get; set; } = 303.15;

        #endregion

        #region Constructors

        public MU_ElectricalPhasePower(RecorderType recorderType, double current, double current_Range, double current_Range_Recorder, double current_Amplifier_Shunt, BaseVoltageCurrentSensor currentSensor, double timeSinceCalibrationInMonths, BurdenResistor burdenResistor, double f, double fc, double fi, double voltage, double voltage_Range, double power, double power_Range, double temperature_Max_K, double temperature_Min_K)
        {
            RecorderType = recorderType;
            Current = current;
            Current_Range = current_Range;
            Current_Range_Recorder = current_Range_Recorder;
            Current_Amplifier_Shunt = current_Amplifier_Shunt;
            CurrentSensor = currentSensor;
            TimeSinceCalibrationInMonths = timeSinceCalibrationInMonths;
            this.BurdenResistor = burdenResistor;
            F = f;
            Fc = fc;
            Fi = fi;
            Voltage = voltage;
            Voltage_Range = voltage_Range;
            Power = power;
            Power_Range = power_Range;
            Temperature_Max_K = temperature_Max_K;
            Temperature_Min_K = temperature_Min_K;
        }

        #endregion

        #region Properties

        private RecorderType RecorderType { get; set; }

        private double Current { get; set; }
        private double Current_Range { get; set; }

        private BaseVoltageCurrentSensor CurrentSensor { get; set; }

        private double TimeSinceCalibrationInMonths { get; set; }

        private BurdenResistor BurdenResistor { get; set; }

        private double F { get; set; }
        private double Fi { get; set; }
        private double Fc { get; set; }

        private double Voltage { get; set; }
        private double Voltage_Range { get; set; }

        private double Power { get; set; }
        private double Power_Range { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Both outputs stay NaN when the phase calculation fails, and errorMessage comes straight
        /// from DoPhaseMUCalculation.
        /// </summary>
        internal override bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;

            IMeasurement_Uncertainty power_Error;
            if (!this.DoPhaseMUCalculation (out power_Error, out errorMessage))
            {
                return false;
            }
            
            relative_Systematic_Error = power_Error.Relative_Systematic_Error;
            relative_Statistical_Error = power_Error.Relative_Statistical_Error;

            return true;
        }

        private bool DoPhaseMUCalculation(out IMeasurement_Uncertainty power_Error, out string errorMessage)
        {
            power_Error = null;

            // These defaults are used only when no current sensor is set. With a sensor, both come
            // from it, and currentFactor is then handed to the amplifier.
            double nominalTemperature = 23;
            double currentFactor = 1;

            if (this.CurrentSensor != null)
            {
                nominalTemperature = CurrentSensor.NominalTemperature;
                currentFactor = CurrentSensor.CurrentFactor;
            }

            double deltaT = MUHelper.GetDeltaT(nominalTemperature, Temperature_Max_K, Temperature_Min_K);

            #region CurrentSensor
            IMeasurement_Uncertainty currentSensor_Error = null;

            // currentSensor_Error stays null when no sensor is set. With a sensor, it is evaluated
            // at Current, using the frequency, calibration age and temperature inputs.
            if (this.CurrentSensor != null)
            {
                currentSensor_Error = new MU_CurrentSensor(this.CurrentSensor, Current, F, Fc, Fi, TimeSinceCalibrationInMonths, Temperature_Max_K, Temperature_Min_K);

                if (!currentSensor_Error.Calculate(Current, out errorMessage))
                {
                    errorMessage = Resources.IDS_MU_CURRENT_SENSOR + " - " + errorMessage;
                    return false;
                }
            }

            #endregion

            #region ElectricalAmplifier

            // The amplifier part is always built and evaluated at Power, whether or not a sensor
            // or burden resistor is present.
            IMeasurement_Uncertainty electricalAmplifier_Error = new MU_ElectricalAmplifier(RecorderType, Voltage, Voltage_Range, Current, Current_Range, Current_Amplifier_Shunt, currentFactor, Current_Range_Recorder, Power, Power_Range, F, Fi, Temperature_Max_K, Temperature_Min_K, this.BurdenResistor);

            if (!electricalAmplifier_Error.Calculate(Power, out errorMessage))
            {
                errorMessage = Resources.IDS_MU_ELECTRICAL_AMPLIFIER + " - " + errorMessage;
                return false;
            }

            #endregion

            #region BurdenResistor

            // With a burden resistor, the sensor result is handed to the voltage-drop part, and
            // the product pairs the amplifier with that voltage drop. This branch returns before
            // the sensor-only pairing below.
            if (this.BurdenResistor != null)
            {
                IMeasurement_Uncertainty voltageOverBurdenResistor_Error = new MU_VoltageDropOverBurdenResistor(this.BurdenResistor, currentSensor_Error, Temperature_Min_K, Temperature_Max_K);
                
                if (!voltageOverBurdenResistor_Error.Calculate(Current, out errorMessage))
                {
                    errorMessage = Resources.IDS_MU_BURDEN_RESISTOR + " - " + errorMessage;
                    return false;
                }

                power_Error = new Combined_Measurement_Uncertainty_Product(new List<IMeasurement_Uncertainty>() { electricalAmplifier_Error, voltageOverBurdenResistor_Error });

                if (!power_Error.Calculate(Power, out errorMessage))
                {
                    // The message names the combination, then both parts joined by a slash, then
                    // the inner message.
                    errorMessage = Resources.IDS_MU_COMBINED + " - " + Resources.IDS_MU_ELECTRICAL_AMPLIFIER + "/" + Resources.IDS_MU_BURDEN_RESISTOR + " - " + errorMessage;
                    return false;
                }

                return true;

            }

            // Without a burden resistor, the amplifier is paired with the sensor result directly.
            // When no sensor is set either, the list holds a null second entry.
            power_Error = new Combined_Measurement_Uncertainty_Product(new List<IMeasurement_Uncertainty>() { electricalAmplifier_Error, currentSensor_Error });

            if (!power_Error.Calculate(Power, out errorMessage))
            {
                errorMessage = Resources.IDS_MU_COMBINED + " - " + Resources.IDS_MU_ELECTRICAL_AMPLIFIER + "/" + Resources.IDS_MU_CURRENT_SENSOR + " - " + errorMessage;
                return false;
            }

            #endregion

            return true;
        }

        #endregion
    }
}
