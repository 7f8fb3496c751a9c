/*
 * Checks that the spectrogram factory makes averagers that report a result only after a whole span
 * of frames. It picks full-average tracking per method, keeps the frame count, and returns no
 * averager for instantaneous display.
 */
using Perception.FFT;
using Perception.FFT.Averaging_Classes;
using Perception.Interfaces.Components;
using Perception.Spectrogram;
using Xunit;

namespace Perception.Tests.SpectrogramData
{
    public class SpectrogramDisplayFactoryTests
    {
        private static readonly ISpectralFactory Factory = new SpectrogramDisplayFactory();

        [Fact]
        public void FactoryAveragerAveragesWholeSpans()
        {
            IBaseFFTAverager averager = Factory.CreateBaseAverager(2, AverageMethod.LINEAR, SpectrumType.Linear);
            averager.AddFrame(new[] { 2f, 4f });
            // After one of two frames no result is ready. The second frame completes the span and
            // gives the mean (3,6).
            Assert.False(averager.IsResultReady);
            averager.AddFrame(new[] { 4f, 8f });

            Assert.IsType<LinearAverager>(averager);
            Assert.True(averager.IsResultReady);
            Assert.Equal(new[] { 3f, 6f }, averager.Result);
        }

        [Theory]
        [InlineData(AverageMethod.PEAK_HOLD, typeof(PeakHoldAverager), typeof(FullAverageTrackingBehaviour))]
        [InlineData(AverageMethod.EXPONENTIAL_RMS, typeof(ExponentialRMSAverager), typeof(FullAverageExponentialTrackingBehaviour))]
        public void EachMethodGetsItsAveragerAndTracking(AverageMethod method, System.Type averagerType, System.Type trackingType)
        {
            IBaseFFTAverager averager = Factory.CreateBaseAverager(4, method, SpectrumType.PSD);

            Assert.IsType(averagerType, averager);
            Assert.IsType(trackingType, averager.TrackingBehaviour);
            // The frame count passed to the factory becomes the averager's MaxFrameCount.
            Assert.Equal(4, averager.MaxFrameCount);
        }

        [Fact]
        public void InstantaneousGivesNoAverager()
        {
            // INSTANTANEOUS gives null rather than an averager.
            Assert.Null(Factory.CreateBaseAverager(4, AverageMethod.INSTANTANEOUS, SpectrumType.Linear));
        }
    }
}
