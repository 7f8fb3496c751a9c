/*
 * Checks the uncertainty of electrical phase power for one phase and for several phases. The
 * amplifier contribution of a GN610 is rebuilt here from gain and range terms divided by √3.
 * Transducer errors are expected to appear as the systematic part. An unsupported recorder must
 * fail the whole calculation with a message that names each stage.
 */
using System;
using System.Collections.Generic;
using Perception.MU.Calculations;
using Perception.MU.Interfaces;
using Xunit;

namespace Perception.Tests.MUCalculations
{
    public class ElectricalPowerTests
    {
        public ElectricalPowerTests()
        {
            MUSetupBesideAssembly.Ensure();
        }

        /// <summary>
        /// 1/√3 is the standard-uncertainty factor of a rectangular distribution.
        /// </summary>
        private static readonly double Rect = 1 / Math.Sqrt(3);

        private static Phase DirectPhase(RecorderType recorder, double voltage, double voltageRange, double current, double currentRange)
        {
            // Builds a phase with no transducer and no burden, at 50 Hz and phase angle 0. Its
            // power is voltage × current and its range is voltageRange × currentRange.
            return new Phase(recorder, current, currentRange, currentRange, 1, null, 0, null, 50, 50000, 0,
                voltage, voltageRange, 303.15, 293.15, voltage * current, voltageRange * currentRange);
        }

        // Amplifier of a GN610: 0.02 % of reading and 0.02 % of range per channel, rectangular.
        private static double Amplifier(double voltage, double voltageRange, double current, double currentRange)
        {
            double gain = 0.0002 * Rect;
            // For each channel, the gain term and the range term (0.02 % of the range, taken
            // relative to the reading) are combined as a root of squares. For 230 V on a 500 V
            // range, the range term is 0.0002 × 500 / 230 ≈ 0.000435 before the √3 factor.
            double u = Math.Sqrt(gain * gain + Math.Pow(0.0002 * voltageRange / voltage * Rect, 2));
            double i = Math.Sqrt(gain * gain + Math.Pow(0.0002 * currentRange / current * Rect, 2));
            // The voltage and current channels are then combined in quadrature.
            return Math.Sqrt(u * u + i * i);
        }

        [Fact]
        public void MultiPhasePowerAddsStatisticalErrorsInQuadrature()
        {
            var phases = new List<Phase>
            {
                DirectPhase(RecorderType.GN610, 230, 500, 10, 20),
                DirectPhase(RecorderType.GN610, 230, 500, 4, 20),
            };
            var mu = new MU_ElectricalMultiPhasePower(phases);

            // The two phases give 230 × 10 = 2300 and 230 × 4 = 920, for a total of 3220.
            Assert.True(mu.Calculate(2300 + 920, out string msg), msg);

            double abs1 = Amplifier(230, 500, 10, 20) * 2300;
            double abs2 = Amplifier(230, 500, 4, 20) * 920;
            double expected = Math.Sqrt(abs1 * abs1 + abs2 * abs2) / 3220;
            Assert.Equal(expected, mu.Relative_Statistical_Error, 12);
            Assert.Equal(0, mu.Relative_Systematic_Error);
            // The absolute uncertainty is 2 × relative error × 3220.
            Assert.Equal(2 * expected * 3220, mu.Absolute_Measurement_Uncertainty, 9);
        }

        [Fact]
        public void SinglePhaseWithTransducerAndBurdenTakesTheTransducerErrorOnce()
        {
            BELROFENSensor ct = BELROFENSensors.Instance.GetBELROFENSensorByName("CTS200ID");
            BurdenResistor burden = BurdenResistors.Instance.GetBurdenResistorsByName("HBR 1.0Ω");
            // The current passes through the CTS200ID transducer into the 1.0 Ω burden resistor.
            // The phase angle is 0 and the frequency 50 Hz.
            var mu = new MU_ElectricalPhasePower(RecorderType.GN610, 100, 200, 0.2, 1, ct, 6, burden, 50, 50000, 0,
                230, 500, 23000, 100000, 303.15, 293.15);

            Assert.True(mu.Calculate(23000, out string msg), msg);

            // The transducer's amplitude error at 50 Hz (0.01 %) is its systematic part; at a phase
            // angle of 0 its phase error does not change active power.
            Assert.Equal(0.0001, mu.Relative_Systematic_Error, 15);
            // The burden resistor and the transducer add to the statistical error beyond the
            // amplifier terms alone.
            Assert.True(mu.Relative_Statistical_Error > Amplifier(230, 500, 100, 200));
        }

        [Fact]
        public void TransducerErrorFollowsTheFrequencyBandAndThePhaseAngle()
        {
            BELROFENSensor ct = BELROFENSensors.Instance.GetBELROFENSensorByName("CTS200ID");
            // No burden resistor, 60 Hz and a 60° phase angle. The power of 11500 is 23000 × cos
            // 60°.
            var mu = new MU_ElectricalPhasePower(RecorderType.GN610, 100, 200, 0.2, 1, ct, 6, null, 60, 50000, 60,
                230, 500, 11500, 100000, 303.15, 293.15);

            Assert.True(mu.Calculate(11500, out string msg), msg);

            // 60 Hz falls in the band up to 1 kHz: 0.02 % amplitude and 0.05° phase error; at 60°
            // the phase error changes active power by tan(60°) times the angle error.
            double expected = 0.0002 + Math.Tan(Math.PI / 3) * 0.05 * Math.PI / 180;
            Assert.Equal(expected, mu.Relative_Systematic_Error, 15);
        }

        [Fact]
        public void UnsupportedRecorderFailsTheWholeMultiPhasePower()
        {
            var phases = new List<Phase>
            {
                DirectPhase(RecorderType.GN610, 230, 500, 10, 20),
                DirectPhase(RecorderType.PWII, 230, 500, 10, 20),
            };
            var mu = new MU_ElectricalMultiPhasePower(phases);

            Assert.False(mu.Calculate(4600, out string msg));
            Assert.Equal("IDS_MU_ELECTRICAL_MULTI_PHASE_POWER - IDS_MU_ELECTRICAL_AMPLIFIER - IDS_MU_ERROR_UNSUPPORTED_RECORDER", msg);
            // A failed calculation leaves the statistical error as NaN instead of a partial
            // result.
            Assert.True(double.IsNaN(mu.Relative_Statistical_Error));
        }
    }
}
