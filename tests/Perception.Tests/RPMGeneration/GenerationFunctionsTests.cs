/*
 * Tests the signal-generation plug-in functions. Each one is looked up by name in the
 * FunctionInfos registry, and the Create helper builds it from its info and sets its arguments.
 * The tests compare GetDoubleValueAtTime with the formulas worked out here, expect NaN for bad
 * arguments, and check the data segment that Data returns.
 */
using System;
using System.Linq;
using Perception.FormulaDatabase.Functions;
using RecordingInterface;
using Xunit;

namespace Perception.Tests.RPMGeneration
{
    public class GenerationFunctionsTests
    {
        private static IFunction Create(string name, params object[] arguments)
        {
            IFunctionInfo info = FunctionInfos.Instance[name];
            Assert.NotNull(info);
            IFunction function = info.CreateFunction();
            function.SetParameters(arguments);
            return function;
        }

        private static double Rpm(double t)
        {
            // The RPM curve peaks at 10000 when t is 10. At t = 13.5, (t − 10)² = 12.25, so the
            // value is halved to 5000. At t = 0 it is 122500 / 112.25 ≈ 1091.3.
            return 10000 * 12.25 / (12.25 + (t - 10) * (t - 10));
        }

        [Fact]
        public void RegistryFindsThePlugInFunctionsByNameInAnyCase()
        {
            IFunctionInfo info = FunctionInfos.Instance["rpmbase"];
            Assert.Equal("RPMBase", info.Name);
            Assert.Equal("Generation", info.Category);
            Assert.NotNull(FunctionInfos.Instance["RPMSINEWAVE"]);
            // SineWaveVaryingAmp lists eight parameter names, and the test below passes eight
            // arguments.
            Assert.Equal(8, FunctionInfos.Instance["SineWaveVaryingAmp"].ParameterNames.Length);
        }

        [Fact]
        public void RpmBaseFollowsTheRpmCurve()
        {
            IFunction function = Create("RPMBase", 100.0, 2000);
            Assert.Equal(10000.0, function.GetDoubleValueAtTime(10), 6);
            Assert.Equal(Rpm(0), function.GetDoubleValueAtTime(0), 6);
            Assert.Equal(Rpm(13.5), function.GetDoubleValueAtTime(13.5), 6);
        }

        [Fact]
        public void RpmSineWaveIsFiveHarmonicsOnTheIntegratedRpmPlusTheResonance()
        {
            double t = 3.3;
            // This is the integral of Rpm from 0 to t: 122500 / 3.5 × (atan((t − 10) / 3.5) −
            // atan(−10 / 3.5)). Dividing by 60 turns it into revolutions, and 2π turns those into
            // the angle x.
            double integral = 122500 * (Math.Atan((t - 10) / 3.5) - Math.Atan(-10 / 3.5)) / 3.5;
            double x = 2 * Math.PI * integral / 60;
            // The resonance factor is greatest, 1 / 0.1 = 10, when Rpm(t) / 60 equals 67 Hz.
            double resonance = 1 / (Math.Pow((Rpm(t) / 60 - 67) / 40, 2) + 0.1);
            double expected = Math.Sin(x) + 0.6 * Math.Sin(2 * x) + 0.42 * Math.Sin(3 * x) + 0.1 * Math.Sin(4 * x) + 0.06 * Math.Sin(5 * x)
                              + 0.5 * resonance * Math.Sin(2 * Math.PI * 67 * t);

            // With the five middle arguments null, the test expects harmonic weights 1, 0.6, 0.42,
            // 0.1 and 0.06. The last argument, 0.5, is the weight of the resonance term.
            IFunction function = Create("RPMSineWave", 100.0, 2000, null, null, null, null, null, 0.5);
            Assert.Equal(expected, function.GetDoubleValueAtTime(t), 9);
        }

        [Fact]
        public void VaryingAmplitudeSineModulatesEachHarmonicAndKeepsThreeDecimalsOfF()
        {
            double t = 0.0123, f = 50.125;
            double[] a = { 2, 0, 0.5, 0, 0 };
            double expected = 0;
            for (int n = 1; n <= 5; n++)
                expected += a[n - 1] * (1 + 0.4 * Math.Sin(2 * Math.PI * f * n / 1000 * t)) * Math.Sin(n * 2 * Math.PI * f * t);

            // The frequency passed is 50.1257, but the expected value uses 50.125. Rounding would
            // give 50.126, so only three decimals are kept by cutting off the rest.
            IFunction function = Create("SineWaveVaryingAmp", 1000.0, 100, 2.0, 0.0, 0.5, 0.0, 0.0, 50.1257);
            Assert.Equal(expected, function.GetDoubleValueAtTime(t), 9);
        }

        [Fact]
        public void WrongArgumentsGiveNoValue()
        {
            // NaN is expected when the second argument is missing, when either argument is zero,
            // and when the sample count is 1000000001.
            Assert.True(double.IsNaN(Create("RPMBase", 100.0).GetDoubleValueAtTime(1)));
            Assert.True(double.IsNaN(Create("RPMBase", 0.0, 100).GetDoubleValueAtTime(1)));
            Assert.True(double.IsNaN(Create("RPMBase", 100.0, 0).GetDoubleValueAtTime(1)));
            Assert.True(double.IsNaN(Create("RPMSineWave", 100.0, 1000000001).GetDoubleValueAtTime(1)));
        }

        [Fact]
        public void DataGivesOneSegmentWithinTheWaveformWithItsSamplesAndDisplayRange()
        {
            IFunction function = Create("RPMBase", 100.0, 2000);
            object data;
            // The requested window starts at −5 s, before the waveform does, yet the segment's
            // first samples are Rpm(0), Rpm(0.01) and Rpm(0.02). That is a spacing of 1 / 100 s,
            // one over the first argument.
            function.Data(-5, 100, out data);
            IDataSegment segment = ((IDataSegments)data).Single();
            object samples;
            segment.Waveform(1, 3, out samples);
            Assert.Equal(new[] { Rpm(0), Rpm(0.01), Rpm(0.02) }, (double[])samples);
            double from, to;
            segment.DisplayRange(out from, out to);
            Assert.Equal(new[] { 11000.0, -5000.0 }, new[] { from, to });

            function.Data(30, 40, out data);
            // A window from 30 to 40 s gives no segment, which fits 2000 samples at 0.01 s ending
            // at 20 s.
            Assert.Equal(0, ((IDataSegments)data).Count);
        }
    }
}
