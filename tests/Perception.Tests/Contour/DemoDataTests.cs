/*
 * Checks DemoDataFactory.CreateFFT with a bin width of 32. The spectrum is named after that width,
 * uses a hertz axis whose bin 3 centres on 96, reports through its out parameters the same minimum
 * and maximum as its values, and has a property map.
 */
using System.Linq;
using PRIROLOR.Platform.Presentation.Contour;
using Xunit;

namespace Perception.Tests.Contour
{
    public class DemoDataTests
    {
        [Fact]
        public void DemoSpectrumHasItsBinsInHertzAndItsRange()
        {
            IGraphData fft = DemoDataFactory.CreateFFT(out float min, out float max, 32f);

            Assert.Equal("Demo FFT 32", fft.Name);
            Assert.Equal("Hz", fft.Axis.Unit);
            Assert.Equal(32f * 3, fft.Axis.GetCenterValue(3));
            Assert.Equal(fft.GetValues().Min(), min);
            Assert.Equal(fft.GetValues().Max(), max);
            Assert.NotNull(fft.PropertyMap);
        }
    }
}
