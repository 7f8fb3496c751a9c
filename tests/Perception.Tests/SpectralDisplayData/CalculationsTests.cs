/*
 * Checks the spectral display's axis arithmetic. It converts frequency to screen position and back
 * on a 1 to 10000 axis 1000 units wide, and rounds axis ends to whole steps or to decades.
 */
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data;
using Xunit;

namespace Perception.Tests.SpectralDisplayData
{
    public class CalculationsTests
    {
        [Theory]
        [InlineData(SpectralDisplayXAxisStyle.Linear, 5000.5, 500)]
        [InlineData(SpectralDisplayXAxisStyle.Logarithmic, 100, 500)]
        public void FrequencyAndScreenPositionConvertBothWays(SpectralDisplayXAxisStyle style, double frequency, double position)
        {
            // Linear: (5000.5 - 1) / 9999 × 1000 = 500. Logarithmic: log10(100) = 2 is half of the
            // 0 to 4 decade range, which is also 500.
            Assert.Equal(position, Calculations.ConvertFrequencyToPosition(frequency, 1, 10000, style, 1000), 6);
            Assert.Equal(frequency, Calculations.ConvertPositionToFrequency(position, 1000, 1, 10000, style), 6);
        }

        [Fact]
        public void LinearScaleIsRoundedToWholeSteps()
        {
            double start = 3, end = 47;

            Calculations.RoundLinearScale(ref start, ref end, 4, false);

            Assert.Equal(0, start);
            Assert.Equal(80, end);
        }

        [Fact]
        public void LogarithmicScaleIsWidenedToDecades()
        {
            double start = 35, end = 420;

            // 35 and 420 are widened outward to the decades around them, 10 and 1000.
            Calculations.RoundLogarthmicScale(ref start, ref end);

            Assert.Equal(10, start, 9);
            Assert.Equal(1000, end, 9);
        }
    }
}
