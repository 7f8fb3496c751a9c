/*
 * Runs the same padding cases against the edge helpers of FilterBiquad and of PerFilter, picked by
 * the biquad flag. Padding point-mirrors samples about the edge sample as 2·edge − inner.
 */
using System;
using Perception.Filtering;
using Xunit;

namespace Perception.Tests.Filtering
{
    public class MirroringTests
    {
        private static void FillBegin(bool biquad, double[] src, double[] dst)
        {
            if (biquad) FilterBiquad.FillBeginSamplesArrayByMirroring(src, dst);
            else PerFilter.FillBeginSamplesArrayByMirroring(src, dst);
        }

        private static void FillEnd(bool biquad, double[] src, double[] dst)
        {
            if (biquad) FilterBiquad.FillEndSamplesArrayByMirroring(src, dst);
            else PerFilter.FillEndSamplesArrayByMirroring(src, dst);
        }

        [Theory]
        [InlineData(false, 400000)]
        [InlineData(true, 40000)]
        public void EdgesArePaddedByPointMirroring(bool biquad, int extraPoints)
        {
            // Only these values are checked: 10 gives 40000 for FilterBiquad, and 10000000 gives
            // 400000 for PerFilter.
            Assert.Equal(extraPoints, biquad ? FilterBiquad.GetNumberofExtraPoints(10) : PerFilter.GetNumberofExtraPoints(10000000));

            var begin = new double[4];
            // Filled from the back: 2·5 − 7 = 3 goes last, 2·5 − 8 = 2 goes before it, and then 2
            // repeats.
            FillBegin(biquad, new double[] { 5, 7, 8 }, begin);
            Assert.Equal(new double[] { 2, 2, 2, 3 }, begin);       // past the samples the last value repeats

            var end = new double[4];
            // Filled from the front about 4: 2·4 − 2 = 6, then 2·4 − 1 = 7, and then 7 repeats.
            FillEnd(biquad, new double[] { 1, 2, 4 }, end);
            Assert.Equal(new double[] { 6, 7, 7, 7 }, end);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NaNAndEmptyInputsAreBridged(bool biquad)
        {
            var begin = new double[3];
            // 2·5 − 9 = 1 and 2·5 − 8 = 2 fill the front, and the slot for the NaN, written first,
            // becomes 0.
            FillBegin(biquad, new double[] { 5, double.NaN, 8, 9 }, begin);
            Assert.Equal(new double[] { 1, 2, 0 }, begin);           // a NaN mirror takes the value written before it, none yet: 0

            var end = new double[3];
            // The edge moves to 2, giving 2·2 − 2 = 2 and 2·2 − 1 = 3, and then 3 repeats.
            FillEnd(biquad, new double[] { 1, 2, double.NaN }, end);
            Assert.Equal(new double[] { 2, 3, 3 }, end);             // a NaN edge moves the mirror point one sample in

            var empty = new[] { 9.0, 9.0 };
            // An empty source leaves every padding slot at 0.
            FillBegin(biquad, new double[0], empty);
            Assert.Equal(new double[] { 0, 0 }, empty);
        }
    }
}
