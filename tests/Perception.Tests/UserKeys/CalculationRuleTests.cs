/*
 * Runs the display calculator key action on sample data shown as the active trace of an active
 * display, then reads each result from the data pool under the given prefix plus the result's
 * name. Cursors 1 and 2 are placed at the data's ends, and each test builds the display it needs
 * through SampleSource. Dispose clears the active display and removes "CalcDisplay" so the next
 * test starts without it.
 */
using System;
using System.Linq;
using DataSrcManager;
using Perception.Components;
using Perception.UserKeys;
using Xunit;

namespace Perception.Tests.UserKeys
{
    public class CalculationRuleTests : IDisposable
    {
        public void Dispose()
        {
            ComponentManager.Instance.ActiveDisplay = null;
            ComponentManager.Instance.Remove("CalcDisplay");
        }

        private static double Pool(string name)
        {
            // Reads the named pool entry's current value and converts it to double, so NaN results
            // can be checked with double.IsNaN.
            return Convert.ToDouble(new DataManagerClass().PoolEntries[name].DataSource.Value);
        }

        /// <summary>
        /// Each requested calculation is switched on by using its CalcType as an index into the
        /// Calculations flags.
        /// </summary>
        private static void Run(Display display, string prefix, bool relative, params CalcType[] types)
        {
            var info = new DisplayCalculatorKeyActionInfo { Display = display, DatasourceName = prefix, UseRelativeTimeToTrigger = relative };
            foreach (CalcType type in types)
                info.Calculations[(int)type] = true;
            new DisplayCalculatorKeyAction().DoKeyAction(info);
        }

        [Fact]
        public void PeriodFrequencyAndCyclesComeFromTheRisingMidLevelCrossings()
        {
            // -cos(2 pi t): rising through 0 at 0.25, 1.25, 2.25 and 3.25 s.
            double[] samples = Enumerable.Range(0, 351).Select(i => -Math.Cos(2 * Math.PI * i * 0.01)).ToArray();
            // 351 samples at 0.01 s cover 0 to 3.5 s, which is the cursor range.
            Display display = new SampleSource("Sine", 0.0, 0.01, samples).ShowOnActiveDisplay("CalcDisplay", 0.0, 3.5);

            Run(display, "Sine.", false, CalcType.Period, CalcType.Frequency, CalcType.Cycles);

            // Rising crossings 1 s apart give a period of 1 s and a frequency of 1 Hz; four
            // crossings bound three whole cycles.
            Assert.Equal(1.0, Pool("Sine.Period"), 6);
            Assert.Equal(1.0, Pool("Sine.Frequency"), 6);
            Assert.Equal(3.0, Pool("Sine.Cycles"));
        }

        [Fact]
        public void PulseTimesUseTheTenFiftyAndNinetyPercentLevels()
        {
            // Samples are 1 s apart: the pulse climbs from 0 at t = 2 to 10 at t = 4 and falls
            // back to 0 by t = 8.
            Display display = new SampleSource("Pulse", 0.0, 1.0, new double[] { 0, 0, 0, 5, 10, 10, 10, 5, 0, 0 })
                .ShowOnActiveDisplay("CalcDisplay", 0.0, 9.0);

            Run(display, "P.", false, CalcType.RiseTime, CalcType.FallTime, CalcType.PulseTime, CalcType.FallTimePosition, CalcType.PulseTimePosition);

            // The 10 and 90 percent levels are 1 and 9: the rise passes 1 at t = 2.2 and 9 at t =
            // 3.8, giving 1.6 s, and the fall mirrors this from 6.2 to 7.8.
            Assert.Equal(1.6, Pool("P.RiseTime"), 9);
            Assert.Equal(1.6, Pool("P.FallTime"), 9);
            // The 50 percent level 5 is crossed at t = 3 and t = 7, giving a pulse time of 4 s;
            // the pool names use PulsTime as they stand.
            Assert.Equal(4.0, Pool("P.PulsTime"), 9);
            Assert.Equal(7.0, Pool("P.FallTimePosition"), 9);
            Assert.Equal(3.0, Pool("P.PulsTimePosition"), 9);
        }

        [Fact]
        public void AFailedPassStoresNaNAndNoActiveTraceResetsTheEnabledResults()
        {
            // A flat trace has no level crossings, so the edge and period rules have nothing to
            // measure.
            Display display = new SampleSource("Flat", 0.0, 1.0, new double[] { 2, 2, 2, 2 }).ShowOnActiveDisplay("CalcDisplay", 0.0, 3.0);
            Run(display, "Flat.", false, CalcType.Period, CalcType.Cycles, CalcType.RiseTime, CalcType.Mean);

            // Period and rise time come out NaN while the cycle count is 0, and the mean still
            // works.
            Assert.True(double.IsNaN(Pool("Flat.Period")));
            Assert.Equal(0.0, Pool("Flat.Cycles"));
            Assert.True(double.IsNaN(Pool("Flat.RiseTime")));
            Assert.Equal(2.0, Pool("Flat.Mean"));

            display.TimeDisplay.ActiveTrace = null;
            // With no active trace, the requested mean becomes NaN, while Cycles was not requested
            // this time and reads 0.
            Run(display, "Flat.", false, CalcType.Mean);
            Assert.True(double.IsNaN(Pool("Flat.Mean")));
            Assert.Equal(0.0, Pool("Flat.Cycles"));
        }

        [Fact]
        public void PositionsAreMadeRelativeToTheTriggerOnlyWhenAskedAndInAllTracesReview()
        {
            // The single peak 4 is at t = 2; cursors span 0 to 4 s.
            Display display = new SampleSource("Peak", 0.0, 1.0, new double[] { 0, 1, 4, 1, 0 }).ShowOnActiveDisplay("CalcDisplay", 0.0, 4.0);
            display.TimeDisplay.ActiveTrace.TriggerTime = 1.0;

            Run(display, "R.", true, CalcType.MaxPos, CalcType.Max);
            // Asking for relative positions has no effect outside the all-traces review mode, so
            // MaxPos stays at the absolute 2.0.
            Assert.Equal(2.0, Pool("R.MaxPos"));

            display.TimeDisplay.ReviewType = TimeView.ReviewModeType.AllAcquiredTracesMode;
            Run(display, "R.", false, CalcType.MaxPos);
            // In that mode, without the relative flag, positions stay absolute.
            Assert.Equal(2.0, Pool("R.MaxPos"));
            Run(display, "R.", true, CalcType.MaxPos, CalcType.Max);
            // Relative positions subtract the trigger time: 2.0 - 1.0 = 1.0.
            Assert.Equal(1.0, Pool("R.MaxPos"));
            Assert.Equal(4.0, Pool("R.Max"));
            // The X1 entry matches cursor 1 at 0.0 less the trigger time 1.0.
            Assert.Equal(-1.0, Pool("R.X1"));
        }
    }
}
