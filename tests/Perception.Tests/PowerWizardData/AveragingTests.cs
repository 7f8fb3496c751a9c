/*
 * Checks how DataAverager turns a raw signal into averaged values, using a nested StepSignal whose
 * samples can be worked out by hand. Each test makes a slicer and an averager over it and
 * registers a StepSignal with the averager. It then reads the averaged signal back through the
 * provider that RegisterConsumer returns. Both the slicer and the averager are disposed at the end
 * of each test. Across the tests, a value is the mean of the samples in one averaging window, its
 * time is the mean of their sample times, and the reported step is the window width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    public class AveragingTests
    {
        /// <summary>
        /// A signal sampled every 0.1 s whose value is the number of the second it falls in (1, 2, 3).
        /// </summary>
        class StepSignal : IPWDataProvider
        {
            /// <summary>
            /// Thirty sample times of i * 0.1, running from 0.0 to 2.9 s, so each whole second
            /// holds ten samples.
            /// </summary>
            readonly double[] _times = Enumerable.Range(0, 30).Select(i => i * 0.1).ToArray();

            public void GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
            {
                // The window is half-open, [startTime, endTime), so the request for 0.0 to 3.0
                // returns all thirty samples. The 1e-9 nudges keep a time computed as a multiple
                // of 0.1 from slipping across an edge by rounding.
                times = _times.Where(t => t >= startTime - 1e-9 && t < endTime - 1e-9).ToArray();
                // Times 0.0 to 0.9 give 1, times 1.0 to 1.9 give 2, and times 2.0 to 2.9 give 3.
                // The added 1e-9 keeps a time such as 1.0 from flooring to 0.
                values = times.Select(t => Math.Floor(t + 1e-9) + 1).ToArray();
                triggerTimes = new double[0];
            }

            /// <summary>
            /// The average flag is ignored, and the step is always the 0.1 s sample spacing.
            /// </summary>
            public void GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
            {
                GetData(startTime, endTime, out values, out double[] times, out triggerTimes);
                xStep = 0.1;
            }

            public string Name => "Step";
            public string ID => "Test.Step";
            public string GroupName { get; set; } = "Test";
            public double GetXStep(double startTime, double endTime) => 0.1;
            public bool Enabled => true;
            public PWDataType DataType => default(PWDataType);
            public PWSignalType SignalType => PWSignalType.TrueRmsVoltage;
            public Color Color => Color.Black;
            public string Units => "V";
            public string NumberFormatting { get; set; }
            public double DisplayFrom => 0;
            public double DisplayTo => 4;
            public PWSlicerRelevanceType SlicerRelevance => default(PWSlicerRelevanceType);
            public DataProviderProperties Properties { get; set; }
            public event DataAddedEventHandler DataAdded { add { } remove { } }
            public void StartProviding() { }
            public void StopProviding() { }
            public bool ProvidingAllowed => true;
        }

        [Fact]
        public void AnIntervalAveragerGivesOneMeanPerInterval()
        {
            using (var slicer = new PowerWizardDataSlicer(null))
            using (var averager = new DataAverager(slicer, new AveragerSettings(PWAveragingMode.Interval, 1.0, 1)))
            {
                // The returned provider serves averaged data in place of the raw StepSignal.
                IPWDataProvider averaged = averager.RegisterConsumer(new StepSignal(), null);

                averaged.GetData(0.0, 3.0, out double[] values, out double[] times, out double[] triggers);

                // Each one-second interval holds ten equal samples, so each mean is that second's
                // value.
                Assert.Equal(new[] { 1.0, 2.0, 3.0 }, values);
            }
        }

        [Fact]
        public void EachAveragedValueHasItsOwnTimeAndTheStepIsTheAveragingWidth()
        {
            // One second or ten samples of 0.1 s: both average the signal's three seconds into three means.
            foreach (PWAveragingMode mode in new[] { PWAveragingMode.Interval, PWAveragingMode.Cycles })
            {
                using (var slicer = new PowerWizardDataSlicer(null))
                using (var averager = new DataAverager(slicer, new AveragerSettings(mode, 1.0, 10)))
                {
                    IPWDataProvider averaged = averager.RegisterConsumer(new StepSignal(), null);

                    averaged.GetData(0.0, 3.0, out double[] values, out double[] times, out double[] triggers);
                    averaged.GetData(0.0, 3.0, false, out double[] stepValues, out double xStep, out triggers);

                    Assert.Equal(new[] { 1.0, 2.0, 3.0 }, values);
                    // The time of a value is the mean of its sample times. For the first second
                    // that is (0.0 + 0.1 + … + 0.9) / 10 = 0.45, and later seconds are shifted by
                    // 1.
                    Assert.Equal(new[] { 0.45, 1.45, 2.45 }, times.Select(t => Math.Round(t, 9)));
                    // The step reports the averaging width of 1 s, not the raw 0.1 s spacing.
                    Assert.Equal(1.0, xStep, 9);
                }
            }
        }

        [Fact]
        public void ALongIntervalAveragesTheIntervalTheStartFallsIn()
        {
            using (var slicer = new PowerWizardDataSlicer(null))
            using (var averager = new DataAverager(slicer, new AveragerSettings(PWAveragingMode.Interval, 1000.0, 1)))
            {
                IPWDataProvider averaged = averager.RegisterConsumer(new StepSignal(), null);

                // From 0.5 s to 2000 s: the whole interval from 0 to 1000 s, which holds all 30 samples.
                averaged.GetData(0.5, 2000.0, out double[] values, out double[] times, out double[] triggers);

                // All thirty samples land in the interval [0, 1000). Their mean is (10·1 + 10·2 +
                // 10·3) / 30 = 2.
                Assert.Equal(new[] { 2.0 }, values);
            }
        }
    }
}
