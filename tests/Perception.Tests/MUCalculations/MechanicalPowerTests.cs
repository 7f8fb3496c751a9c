/*
 * Checks the uncertainty of mechanical power from a torque channel and a speed counter. It also
 * checks that each failing stage is named in the message and leaves NaN. TorqueAmplifier rebuilds
 * the relative torque-amplifier error, and Power gives 2π/60 × torque × speed. The expected values
 * are built from these helpers and compared with the library's results.
 */
using System;
using Perception.MU.Calculations;
using Perception.MU.Interfaces;
using Xunit;

namespace Perception.Tests.MUCalculations
{
    public class MechanicalPowerTests
    {
        public MechanicalPowerTests()
        {
            MUSetupBesideAssembly.Ensure();
        }

        private static readonly double Rect = 1 / Math.Sqrt(3);

        // Torque amplifier (frequency input 60 kHz ± 30 kHz at nominal torque), as MU_TorqueAmplifier defines it.
        private static double TorqueAmplifier(double torque, double nom, double measuringTime, double cycleFrequency, double sampleRate)
        {
            // With nominal torque 500 the slope is 60 per unit of torque. Torque 100 then gives a
            // frequency of 66000.
            double slope = 60000 / (2 * nom);
            double frequency = slope * torque + 60000;
            // For gate time 0.1: ceil(0.1 / 0.0015) = 67 samples per period, floor(66000 × 0.1) =
            // 6600 periods and floor(0.1 × 50000) = 5000 samples.
            double samplesPerPeriod = Math.Ceiling(measuringTime / (30000 * 5e-8));
            double periods = Math.Floor(frequency * measuringTime);
            double samples = Math.Floor(measuringTime * sampleRate);
            // At least one result: with cycle frequency 50 and gate 0.1, floor(1 / 5) is 0, so
            // results becomes 1.
            double results = Math.Max(1, Math.Floor(1 / (cycleFrequency * measuringTime)));
            // This reduces to 1/√results, so it is 1 when there is a single result.
            double sd = Math.Sqrt(results * samples * samples) / (samples * results);
            double precision = frequency * samplesPerPeriod * 5e-8 * Rect / periods * sd * frequency;
            // Dividing by the slope turns the frequency error into torque, and dividing by the
            // torque makes it relative.
            return precision / slope / torque;
        }

        private static double Power(double torque, double speed) => 2 * Math.PI / 60 * torque * speed;

        [Fact]
        public void PulseSpeedPowerCombinesTorqueAndSpeedCounterUncertainty()
        {
            double power = Power(100, 3000);
            var mu = new MU_MechanicalPower(RecorderType.PWII, null, 100, 500, 500, 0, 60000, 0.1, 1,
                null, 3000, 1024, 0.1, 10, power, 303.15, 293.15);

            Assert.True(mu.Calculate(power, out string msg), msg);

            double torque = TorqueAmplifier(100, 500, 0.1, 50, 50000);
            // 1024 increments per revolution at 3000 / 60 = 50 revolutions per second gives 51200
            // increments per second.
            double increments = 1024 * 3000 / 60.0;
            // The count in the 0.1 gate is floor(51199 × 0.1) = 5119.
            double speed = increments * 5e-8 * Rect / Math.Floor((increments - 1) * 0.1);
            double expected = Math.Sqrt(torque * torque + speed * speed);

            Assert.Equal(expected, mu.Relative_Statistical_Error, 12);
            Assert.Equal(0, mu.Relative_Systematic_Error);
            // The measurement uncertainty is twice the statistical error, since the systematic
            // part is 0.
            Assert.Equal(2 * expected, mu.Relative_Measurement_Uncertainty, 12);
            Assert.Equal(2 * expected * power, mu.Absolute_Measurement_Uncertainty, 6);
            var parts = (IMeasurement_Uncertainty_Mechanical)mu;
            Assert.Equal(2 * torque, parts.Relative_Measurement_Uncertainty_Torque, 12);
            // The absolute torque uncertainty is the relative one times the torque of 100.
            Assert.Equal(2 * torque * 100, parts.Absolute_Measurement_Uncertainty_Torque, 10);
            Assert.Equal(2 * speed, parts.Relative_Measurement_Uncertainty_Speed, 12);
        }

        [Fact]
        public void AngleSpeedPowerAddsTheTorqueFlangeDataSheet()
        {
            TorqueSensor flange = TorqueSensors.Instance.GetTorqueSensorByName("T12HP-u Accurate");
            double power = Power(250, 1500);
            // PWIII with the T12 flange, gate time 0.01, speed 1500 and sample rate 100000.
            var mu = new MU_MechanicalPowerSpeedAngle(RecorderType.PWIII, flange, 250, 500, 500, 0, 60000, 0.01, 1,
                null, 1500, 1024, 1000, 10, 10, power, 303.15, 293.15, 100000);

            Assert.True(mu.Calculate(power, out string msg), msg);

            // Sensor terms of the T12 branch (data sheet in percent of nominal torque, drift per K;
            // nominal 25 °C against 20..30 °C gives 5 K).
            double lin = 0.0001 * Rect * 500;
            double repeatability = 0.00003 * 500;
            double kc = Rect * 0.00001 * 5 * 250;
            double ko = Rect * 0.000015 * 5 * 500;
            double sensitivity = Rect * 0.0005 * 250;
            double parasitic = 0.0001 * Rect * 10 / 100 * 500;
            double sensor = Math.Sqrt(lin * lin + repeatability * repeatability + kc * kc + ko * ko + sensitivity * sensitivity + parasitic * parasitic) / 250;
            // Here results = floor(1 / (10 × 0.01)) = 10, so the spread factor is 1/√10.
            double amplifier = TorqueAmplifier(250, 500, 0.01, 10, 100000);
            double torque = Math.Sqrt(sensor * sensor + amplifier * amplifier);
            // Angle counter: one increment over the precision within one cycle.
            double speed = 1 / (1000 * 1024 * 0.1) / (1500 / 60.0);

            // The flange's sensor terms and the amplifier term combine into the torque part, which
            // is then doubled.
            Assert.Equal(2 * torque, ((IMeasurement_Uncertainty_Mechanical)mu).Relative_Measurement_Uncertainty_Torque, 12);
            Assert.Equal(Math.Sqrt(torque * torque + speed * speed), mu.Relative_Statistical_Error, 12);
        }

        [Fact]
        public void FailuresNameTheStageAndLeaveNaN()
        {
            // A remote probe has no counter: the torque amplifier refuses it.
            var wrongRecorder = new MU_MechanicalPower(RecorderType.RemoteProbe, null, 100, 500, 500, 0, 60000, 0.1, 1,
                null, 3000, 1024, 0.1, 10, 1000, 303.15, 293.15);
            Assert.False(wrongRecorder.Calculate(1000, out string msg));
            Assert.StartsWith("IDS_MU_TORQUE_AMPLIFIER - IDS_MU_ERROR_UNSUPPORTED_RECORDER", msg);
            Assert.True(double.IsNaN(wrongRecorder.Relative_Measurement_Uncertainty));

            // Too short a gate time holds no whole period of the torque frequency.
            var tooShort = new MU_MechanicalPower(RecorderType.PWII, null, 100, 500, 500, 0, 60000, 0.00001, 1,
                null, 3000, 1024, 0.1, 10, 1000, 303.15, 293.15);
            // At torque 100 the frequency is 66000, and 66000 × 0.00001 = 0.66 gives zero whole
            // periods.
            Assert.False(tooShort.Calculate(1000, out msg));
            Assert.StartsWith("IDS_MU_TORQUE_AMPLIFIER - IDS_MU_ERROR_TORQUE_MEASURINGTIME", msg);

            // A nominal torque the flange's data sheet does not list has no linearity figure.
            TorqueSensor flange = TorqueSensors.Instance.GetTorqueSensorByName("T12HP-u Accurate");
            var unknownRange = new MU_MechanicalPower(RecorderType.PWII, flange, 100, 300, 300, 0, 60000, 0.1, 1,
                null, 3000, 1024, 0.1, 10, 1000, 303.15, 293.15);
            Assert.False(unknownRange.Calculate(1000, out msg));
            // The flange lists no linearity figure for nominal torque 300, so the torque-sensor
            // stage fails.
            Assert.Equal("IDS_MU_TORQUE_SENSOR - IDS_MU_ERROR_TORQUE_SENSOR_NO_LINEARITY", msg);

            // A speed sensor is only used with its speed option; without speed increments the counter fails.
            var noIncrements = new MU_MechanicalPower(RecorderType.PWII, null, 100, 500, 500, 0, 60000, 0.1, 1,
                null, 3000, double.NaN, 0.1, 10, 1000, 303.15, 293.15);
            Assert.False(noIncrements.Calculate(1000, out msg));
            // NaN increments per revolution make the speed stage fail.
            Assert.Equal("IDS_MU_SPEED_AMPLIFIER - IDS_MU_ERROR_SPEED_INCREMENTS", msg);
        }
    }
}
