/*
 * Checks that the spectral display factory picks the averager and tracking behaviour for each
 * averaging method. The averager keeps the frame count and spectrum type it is given, and no
 * averager comes back when averaging is off.
 */
using Perception.FFT;
using Perception.FFT.Averaging_Classes;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay;
using Xunit;

namespace Perception.Tests.SpectralDisplayData
{
    public class SpectralDisplayFactoryTests
    {
        private static readonly ISpectralFactory Factory = new SpectralDisplayFactory();

        [Fact]
        public void FactoryAveragerAveragesTheFramesOfItsMethod()
        {
            IBaseFFTAverager averager = Factory.CreateBaseAverager(2, AverageMethod.Linear, SpectrumType.Linear);
            // The linear mean per line of (2,4) and (4,8) is (3,6).
            averager.AddFrame(new[] { 2f, 4f });
            averager.AddFrame(new[] { 4f, 8f });

            Assert.IsType<LinearAverager>(averager);
            Assert.Equal(2, averager.MaxFrameCount);
            Assert.Equal(new[] { 3f, 6f }, averager.Result);
        }

        /// <summary>
        /// Exponential and peak both track single frames, while exponential RMS gets the
        /// exponential single-frame tracking.
        /// </summary>
        [Theory]
        [InlineData(AverageMethod.Exponential, typeof(ExponentialAverager), typeof(SingleFrameTrackingBehaviour))]
        [InlineData(AverageMethod.Peak, typeof(PeakHoldAverager), typeof(SingleFrameTrackingBehaviour))]
        [InlineData(AverageMethod.ExponentialRMS, typeof(ExponentialRMSAverager), typeof(SingleFrameExponentialTrackingBehaviour))]
        public void EachMethodGetsItsAveragerAndTracking(AverageMethod method, System.Type averagerType, System.Type trackingType)
        {
            IBaseFFTAverager averager = Factory.CreateBaseAverager(4, method, SpectrumType.PSD);

            Assert.IsType(averagerType, averager);
            Assert.IsType(trackingType, averager.TrackingBehaviour);
            Assert.Equal(SpectrumType.PSD, averager.SpectrumType);
        }

        [Fact]
        public void NoAveragingGivesNoAverager()
        {
            // AverageNone gives null, so a caller has to allow for a missing averager.
            Assert.Null(Factory.CreateBaseAverager(4, AverageMethod.AverageNone, SpectrumType.Linear));
        }
    }
}
