/*
 * Tests FloatingPointString formatting, checked by parsing the formatted text back with the
 * invariant culture. Two tests change the shared FloatingPointFormatSelectorFactory selection and
 * restore the previous selection in finally, so tests that run later still see the format they
 * expect.
 */
using System.Globalization;
using PRIROLOR.Platform.Presentation.Contour;
using Xunit;

namespace Perception.Tests.Contour
{
    public class FormatTests
    {
        [Theory]
        [InlineData(2.5e-6f, "2.5u")]
        [InlineData(0.047f, "0.047")]
        [InlineData(2500f, "2.5k")]
        [InlineData(-3.3e9f, "-3.3G")]
        public void SiPrefixedNumbersParseBack(float value, string expected)
        {
            // With SI prefixes on and 4 significant places, 2500 becomes "2.5k" and 2.5e-6 becomes
            // "2.5u". TryParse must read the prefix back, and the result is compared to 4 decimal
            // places.
            string text = FloatingPointString.Format(value, 4, true, string.Empty);

            Assert.Equal(expected, text);
            Assert.True(FloatingPointString.TryParse(text, CultureInfo.InvariantCulture, out float parsed));
            Assert.Equal(value, parsed, 4);
        }

        [Fact]
        public void SelectedScientificFormatParsesBack()
        {
            var selector = FloatingPointFormatSelectorFactory.Instance;
            var before = selector.Selection;
            try
            {
                selector.Selection = FloatingPointFormat.ScientificNotation;

                // In scientific notation the same call gives no "k" prefix, and the text still
                // parses back to exactly 2500.
                string text = FloatingPointString.Format(2500f, 4, true, string.Empty);

                Assert.DoesNotContain("k", text);
                Assert.True(FloatingPointString.TryParse(text, CultureInfo.InvariantCulture, out float parsed), text);
                Assert.Equal(2500f, parsed);
            }
            finally
            {
                selector.Selection = before;
            }
        }

        [Theory]
        [InlineData(FloatingPointFormat.ScientificNotation, "0e+00 RPM")]
        [InlineData(FloatingPointFormat.ScientificNotationTrimExponents, "0 RPM")]
        public void ZeroWithoutDecimalsKeepsItsDigitInScientificFormats(FloatingPointFormat format, string expected)
        {
            var selector = FloatingPointFormatSelectorFactory.Instance;
            var before = selector.Selection;
            try
            {
                selector.Selection = format;

                // Zero must keep a digit in both scientific formats: one keeps the exponent and
                // the other trims it. The unit follows after a space.
                Assert.Equal(expected, FloatingPointString.Format(0f, "RPM"));
            }
            finally
            {
                selector.Selection = before;
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("12 V")]
        [InlineData("k")]
        public void TextThatIsNoNumberGivesNaN(string text)
        {
            // Empty text, a number followed by a unit, and a bare prefix all fail to parse, and
            // parsed is set to NaN rather than 0.
            Assert.False(FloatingPointString.TryParse(text, CultureInfo.InvariantCulture, out float parsed));
            Assert.True(float.IsNaN(parsed));
        }
    }
}
