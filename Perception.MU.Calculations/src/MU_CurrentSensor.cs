using System;
using Perception.MU.Calculations.Properties;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// Uncertainty of a current sensor (LEM or BELROFEN) at the measured RMS current. The data
    /// sheet limits (linearity, offset stability, noise and the sensor's own offsets, all in ppm)
    /// are turned into standard uncertainties relative to the current; a BELROFEN sensor adds its
    /// amplitude error and, through the phase angle, its phase error as systematic error.
    /// </summary>
    internal class MU_CurrentSensor : Base_Measurement_Uncertainty
    {
        public MU_CurrentSensor(BaseVoltageCurrentSensor currentSensor, double current, double f, double fc, double fi, double timeSinceCalibrationInMonths, double temperature_Max_K, double temperature_Min_K)
        {
            CurrentSensor = currentSensor;
            Current = current;
            F = f;
            Fc = fc;
            Fi = fi;
            TimeSinceCalibrationInMonths = timeSinceCalibrationInMonths;
            Temperature_Max_K = temperature_Max_K;
            Temperature_Min_K = temperature_Min_K;
        }

        private BaseVoltageCurrentSensor CurrentSensor { get; set; }
        private double Current { get; set; }            // [A] RMS
        private double F { get; set; }                  // [Hz] fundamental frequency
        private double Fc { get; set; }                 // [Hz] filter frequency
        private double Fi { get; set; }                 // [°] phase angle between voltage and current
        private double TimeSinceCalibrationInMonths { get; set; }
        private double Temperature_Max_K { get; set; }
        private double Temperature_Min_K { get; set; }

        internal override bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            errorMessage = string.Empty;
            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;

            if (CurrentSensor == null)
            {
                errorMessage = Resources.IDS_MU_ERROR_NO_SENSOR;
                return false;
            }

            double current = Math.Abs(Current);
            double range = CurrentSensor.RangeMax_AC;
            double deltaT = MUHelper.GetDeltaT(CurrentSensor.NominalTemperature, Temperature_Max_K, Temperature_Min_K);

            // Linearity is relative to the reading; offsets and noise are ppm of the range.
            double lin = CurrentSensor.Lin * Distribution.Rectangular;
            double offStab = CurrentSensor.OffStab * range / current * Distribution.Rectangular;
            double noise = CurrentSensor.GetNoiseLevel(Fc) * MUHelper.PPM_FACTOR * range / current * Distribution.Normal;
            double sensorOffset = 0;
            double temperatureOffset = 0;
            double systematic = 0;

            BELROFENSensor belrofen = CurrentSensor as BELROFENSensor;
            if (belrofen != null)
            {
                sensorOffset = belrofen.OffCurr * range / current * Distribution.Rectangular;
                if (belrofen.TemperatureRelated)
                    temperatureOffset = belrofen.OffTemp * deltaT * range / current * Distribution.Rectangular;

                // Amplitude error in percent; the phase error (degrees) changes the active power
                // by tan(phi) times the angle error.
                systematic = belrofen.GetAmplitudeError(F) / MUHelper.PERCENTAGE
                    + Math.Tan(Fi * Math.PI / 180) * belrofen.GetPhaseError(F) * Math.PI / 180;
            }

            LEM lem = CurrentSensor as LEM;
            if (lem != null)
            {
                sensorOffset = lem.ElecOff * MUHelper.PPM_FACTOR * range / current * Distribution.Rectangular;
            }

            relative_Statistical_Error = MUHelper.SQRT(lin, offStab, noise, sensorOffset, temperatureOffset);
            relative_Systematic_Error = systematic;
            return true;
        }
    }
}
