/*
 * Turns the recorder type's amplifier limits into a relative statistical uncertainty for one
 * phase's power, using only the voltage and current readings and their ranges.
 * GetAmplifierSpecification supplies the percent limits per recorder type, and Calculate scales
 * them to the readings. The base class Calculate sets Value first and then calls this override,
 * storing its outputs or resetting them to NaN on failure. Because the systematic part is zero,
 * the expanded result is only the coverage factor times the statistical part.
 */
using System;
using Perception.MU.Calculations.Properties;
using Perception.MU.Interfaces;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// Uncertainty of the recorder's voltage and current amplifiers for one phase's power. Each
    /// channel has a gain error (relative to the reading) and an offset error (relative to the
    /// range) per recorder type; both are rectangular limits. The power's relative statistical
    /// uncertainty is the root sum of squares of the voltage and current parts. The amplifier adds
    /// no systematic part.
    /// </summary>
    internal class MU_ElectricalAmplifier : Base_Measurement_Uncertainty
    {
        public MU_ElectricalAmplifier(RecorderType recorderType, double voltage, double voltage_Range, double current, double current_Range, double current_Amplifier_Shunt, double currentFactor, double current_Range_Recorder, double power, double power_Range, double f, double fi, double temperature_Max_K, double temperature_Min_K, BurdenResistor burdenResistor)
        {
            RecorderType = recorderType;
            Voltage = voltage;
            Voltage_Range = voltage_Range;
            Current = current;
            Current_Range = current_Range;
            Current_Amplifier_Shunt = current_Amplifier_Shunt;
            CurrentFactor = currentFactor;
            Current_Range_Recorder = current_Range_Recorder;
            Power = power;
            Power_Range = power_Range;
            F = f;
            Fi = fi;
            Temperature_Max_K = temperature_Max_K;
            Temperature_Min_K = temperature_Min_K;
            BurdenResistor = burdenResistor;
        }

        private RecorderType RecorderType { get; set; }
        private double Voltage { get; set; }
        private double Voltage_Range { get; set; }
        private double Current { get; set; }
        private double Current_Range { get; set; }
        private double Current_Amplifier_Shunt { get; set; }
        private double CurrentFactor { get; set; }
        private double Current_Range_Recorder { get; set; }
        private double Power { get; set; }
        private double Power_Range { get; set; }
        private double F { get; set; }
        private double Fi { get; set; }
        private double Temperature_Max_K { get; set; }
        private double Temperature_Min_K { get; set; }
        private BurdenResistor BurdenResistor { get; set; }

        /// <summary>
        /// Gain error of the reading and offset error of the range, in percent, of the recorder's
        /// amplifiers.
        /// </summary>
        internal static bool GetAmplifierSpecification(RecorderType recorderType, out double gainError, out double offsetError)
        {
            // GN310 and GN610 share limits of 0.02 % and RemoteProbe has 0.05 %. Any other type
            // gives NaN and false, which Calculate turns into the unsupported-recorder message.
            switch (recorderType)
            {
                case RecorderType.GN310:
                case RecorderType.GN610:
                    gainError = 0.02;
                    offsetError = 0.02;
                    return true;
                case RecorderType.RemoteProbe:
                    gainError = 0.05;
                    offsetError = 0.05;
                    return true;
                default:
                    gainError = double.NaN;
                    offsetError = double.NaN;
                    return false;
            }
        }

        internal override bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            errorMessage = string.Empty;
            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;

            // On this early return both outputs are still NaN, and the base class resets the
            // stored results to NaN.
            if (!GetAmplifierSpecification(RecorderType, out double gainError, out double offsetError))
            {
                errorMessage = string.Format(Resources.IDS_MU_ERROR_UNSUPPORTED_RECORDER, RecorderType);
                return false;
            }

            // The gain part is relative to the reading, so one value serves both channels. The
            // offset parts below scale with range over reading. For example, a 10 V reading on a
            // 100 V range has ten times the relative offset part of a full-range reading.
            double gain = gainError / MUHelper.PERCENTAGE * Distribution.Rectangular;
            // A zero reading makes this division infinite, and that infinity carries through to
            // the result.
            double voltageOffset = offsetError / MUHelper.PERCENTAGE * Voltage_Range / Math.Abs(Voltage) * Distribution.Rectangular;
            double currentOffset = offsetError / MUHelper.PERCENTAGE * Current_Range / Math.Abs(Current) * Distribution.Rectangular;

            // Each channel's gain and offset parts combine as a root sum of squares before the two
            // channels are combined.
            double voltageError = MUHelper.SQRT(gain, voltageOffset);
            double currentError = MUHelper.SQRT(gain, currentOffset);

            relative_Statistical_Error = MUHelper.SQRT(voltageError, currentError);
            // With no systematic part, Absolute_Systematic_Error is zero for any value.
            relative_Systematic_Error = 0;
            return true;
        }
    }
}
