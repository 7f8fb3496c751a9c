/*
 * Checks the FFT averagers with short two-line frames against results worked out by hand. It
 * covers the linear mean, exponential weighting, peak hold, RMS, full-average readiness and reset,
 * and a frame of another length being refused. Each test builds its own averager, so no averager
 * state passes from one test to another.
 */
using Perception.FFT;
using Perception.FFT.Averaging_Classes;
using Xunit;

namespace Perception.Tests.SpectralDisplayData
{
    public class AveragerTests
    {
        private static readonly float[][] Frames =
        {
            new[] { 1f, 8f },
            new[] { 3f, 2f },
            new[] { 5f, 4f },
        };

        /// <summary>
        /// Feeds the three shared frames in their fixed order. The exponential averager's result
        /// depends on which frame comes last.
        /// </summary>
        private static float[] Average(IBaseFFTAverager averager)
        {
            foreach (var frame in Frames)
                averager.AddFrame(frame);
            return averager.Result;
        }

        [Fact]
        public void LinearAveragerGivesTheMean()
        {
            var averager = new LinearAverager(SpectrumType.Linear) { MaxFrameCount = 3 };

            // The mean per line is (1+3+5)/3 = 3 and (8+2+4)/3 = 14/3. With MaxFrameCount frames
            // already in, a fourth frame is expected to be refused and the count to stay at 3.
            Assert.Equal(new[] { 3f, 14f / 3f }, Average(averager));
            Assert.Equal(3, averager.FrameCount);
            Assert.False(averager.AddFrame(new[] { 100f, 100f }));
        }

        [Fact]
        public void ExponentialAveragerWeighsNewFramesByTheFrameCount()
        {
            var averager = new ExponentialAverager(SpectrumType.Linear) { MaxFrameCount = 2 };

            // Mean of the first two frames (2, 5), then the third weighs 1/2: (3.5, 4.5).
            Assert.Equal(new[] { 3.5f, 4.5f }, Average(averager));
        }

        [Fact]
        public void PeakHoldKeepsTheLargestValue()
        {
            var averager = new PeakHoldAverager(SpectrumType.Linear) { MaxFrameCount = 2 };

            // The largest value per line over all three frames is max(1,3,5) = 5 and max(8,2,4) =
            // 8, even though MaxFrameCount is 2.
            Assert.Equal(new[] { 5f, 8f }, Average(averager));
        }

        [Fact]
        public void RmsAveragerAveragesThePower()
        {
            var averager = new LinearRMSAverager(SpectrumType.Linear) { MaxFrameCount = 2 };
            averager.AddFrame(new[] { 3f });
            averager.AddFrame(new[] { 4f });

            // The RMS of 3 and 4 is sqrt((9 + 16) / 2) = sqrt(12.5). It is compared to five
            // decimal places.
            Assert.Equal((float)System.Math.Sqrt(12.5), averager.Result[0], 5);
        }

        [Fact]
        public void FullAverageIsShownOnlyOnceComplete()
        {
            var averager = new LinearAverager(SpectrumType.Linear) { MaxFrameCount = 2, TrackingBehaviour = new FullAverageTrackingBehaviour() };

            averager.AddFrame(Frames[0]);
            // With full-average tracking the result counts as ready only once MaxFrameCount frames
            // are in. Reset is expected to null the result and zero the count.
            Assert.False(averager.IsResultReady);
            averager.AddFrame(Frames[1]);
            Assert.True(averager.IsResultReady);

            averager.Reset();
            Assert.Null(averager.Result);
            Assert.Equal(0, averager.FrameCount);
        }

        [Fact]
        public void FrameOfAnotherLengthIsRefused()
        {
            var averager = new LinearAverager(SpectrumType.Linear) { MaxFrameCount = 4 };
            averager.AddFrame(Frames[0]);

            // Three values do not match the two-line frame already held, so the frame is refused
            // and the count stays at 1.
            Assert.False(averager.AddFrame(new[] { 1f, 2f, 3f }));
            Assert.Equal(1, averager.FrameCount);
        }
    }
}
