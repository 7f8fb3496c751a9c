using System.Collections.Generic;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot;
using Xunit;

namespace Perception.Tests.SpectralDisplayData
{
    public class LineReductionTests
    {
        [Fact]
        public void StraightRunWithOneSpikeKeepsTheSpikeAndDropsTheRun()
        {
            // The worker reduces the first half of its buffer: 41 values on a straight rising
            // line with one spike in the middle, then 41 values it leaves alone.
            var samples = new float[82];
            for (int i = 0; i < 41; i++)
                samples[i] = 0.5f * i;
            samples[20] = 60f;
            var worker = new RDPWorker { start = 0, Tolerance = 1.0, samples = samples, samplesToKeep = new List<int>() };

            worker.DoWork();

            // The end points are the caller's; between them only the spike and its two feet
            // (the corners of the line) stay, the collinear points go.
            var kept = worker.samplesToKeep;
            kept.Sort();
            Assert.Equal(new[] { 19, 20, 21 }, kept);
        }

        [Fact]
        public void AReducedLineStartsWithItsFirstValueAndEndsWithItsLast()
        {
            // A flat run that ends in a step: nothing between the ends is kept.
            var points = new[] { 0f, 0f, 0f, 0f, 0f, 1f };

            Assert.Equal(new[] { 0f, 1f }, FilterUtils.DouglasPeuckerReduction(points, 0.5));
        }

        [Fact]
        public void TooFewPointsAreReturnedUnchanged()
        {
            var points = new[] { 1f, 9f };

            Assert.Same(points, FilterUtils.DouglasPeuckerReduction(points, 0.0));
            Assert.Null(FilterUtils.DouglasPeuckerReduction(null, 0.0));
        }
    }
}
