/*
 * Checks that MU_Efficiency adds the relative statistical error of the summed input power and that
 * of the output power in quadrature. PhasePower builds a GN610 phase power measured directly, with
 * no transducer or burden resistor, and asserts that it calculates before it is used. The result
 * is cross-checked against MU_MultiPower built from the same two inputs.
 */
using System;
using System.Collections.Generic;
using Perception.MU.Calculations;
using Perception.MU.Calculations.Calculators;
using Perception.MU.Interfaces;
using Xunit;

namespace Perception.Tests.MUCalculations
{
    public class EfficiencyTests
    {
        public EfficiencyTests()
        {
            MUSetupBesideAssembly.Ensure();
        }

        private static IMeasurement_Uncertainty PhasePower(double voltage, double current)
        {
            var mu = new MU_ElectricalPhasePower(RecorderType.GN610, current, 20, 20, 1, null, 0, null, 50, 50000, 0,
                voltage, 500, voltage * current, 10000, 303.15, 293.15);
            Assert.True(mu.Calculate(voltage * current, out string msg), msg);
            return mu;
        }

        [Fact]
        public void EfficiencyCombinesTheSummedInputAndOutputPowers()
        {
            IMeasurement_Uncertainty in1 = PhasePower(230, 10);
            IMeasurement_Uncertainty in2 = PhasePower(230, 5);
            // The shaft power is 2π/60 × 100 × 3000 ≈ 31415.9, which is torque 100 at speed 3000.
            double shaft = 2 * Math.PI / 60 * 100 * 3000;
            var output = new MU_MechanicalPower(RecorderType.PWII, null, 100, 500, 500, 0, 60000, 0.1, 1,
                null, 3000, 1024, 0.1, 10, shaft, 303.15, 293.15);
            Assert.True(output.Calculate(shaft, out string msg), msg);

            var eta = new MU_Efficiency(new List<IMeasurement_Uncertainty> { in1, in2 }, new List<IMeasurement_Uncertainty> { output }, double.NaN);
            // The efficiency value is in percent: 100 × shaft / 3450, where 3450 = 230 × 10 + 230
            // × 5 is the summed input power.
            Assert.True(eta.Calculate(100 * shaft / 3450, out msg), msg);

            var input = new MU_MultiPower(new List<IMeasurement_Uncertainty> { in1, in2 });
            Assert.True(input.Calculate(3450, out msg), msg);
            // The two absolute errors are added as the root of their squares, then divided by the
            // total input of 3450.
            double inputStatistical = Math.Sqrt(Math.Pow(in1.Absolute_Statistical_Error, 2) + Math.Pow(in2.Absolute_Statistical_Error, 2)) / 3450;
            Assert.Equal(inputStatistical, input.Relative_Statistical_Error, 15);

            double expected = Math.Sqrt(inputStatistical * inputStatistical + output.Relative_Statistical_Error * output.Relative_Statistical_Error);
            Assert.Equal(expected, eta.Relative_Statistical_Error, 15);
            // None of the parts carries a systematic error, so none reaches the efficiency.
            Assert.Equal(0, eta.Relative_Systematic_Error);
            // The absolute uncertainty is twice the combined relative error times the efficiency
            // value.
            Assert.Equal(2 * expected * eta.Value, eta.Absolute_Measurement_Uncertainty, 12);
        }
    }
}
