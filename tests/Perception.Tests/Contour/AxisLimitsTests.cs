/*
 * Checks the contour axis limit kinds. Each kind must survive a round trip through its XML form
 * and CreateFromXml, and a table of values and an absolute linear axis must survive saving. The
 * tests also check how the linear and logarithmic scales map values onto 0..1 and back.
 * NormalizeValues and InverseNormalizedValues rewrite the array passed to them in place and return
 * true on success.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Perception.Core.Serialization;
using PRIROLOR.Platform.Presentation.Contour;
using Xunit;

namespace Perception.Tests.Contour
{
    public class AxisLimitsTests
    {
        /// <summary>
        /// A new set is built on each access, and each entry becomes one run of
        /// LimitsRoundTripThroughXml.
        /// </summary>
        public static TheoryData<AxisLimits> Limits => new TheoryData<AxisLimits>
        {
            new LinearAxisLimits(-5f, 0.5f, 41),
            new LogarithmicAxisLimits(1000f, 4f),
            new OctaveAxisLimits(3, 13, 27),
            new DecibelAxisLimits(),
        };

        [Theory]
        [MemberData(nameof(Limits))]
        public void LimitsRoundTripThroughXml(AxisLimits limits)
        {
            string xml = ((IXmlPersist)limits).ToXml();

            AxisLimits restored = AxisLimits.CreateFromXml(xml);

            Assert.IsType(limits.GetType(), restored);
            // The XML is passed as the failure message, so a failing case shows what was written.
            Assert.True(AxisLimits.Equals(limits, restored), xml);
            Assert.Equal(limits.StartValue, restored.StartValue);
            Assert.Equal(limits.StopValue, restored.StopValue);
        }

        [Fact]
        public void TableLimitsRoundTripThroughXml()
        {
            // Values 2, 8 and 4 come back as StartValue 2, StopValue 8 and 4 at index 2.
            var limits = new TableAxisLimits(new[] { 2f, 8f, 4f }, AxisLimitOrigin.Initial, null);

            AxisLimits restored = AxisLimits.CreateFromXml(((IXmlPersist)limits).ToXml());

            Assert.IsType<TableAxisLimits>(restored);
            Assert.Equal(2f, restored.StartValue);
            Assert.Equal(8f, restored.StopValue);
            Assert.Equal(4f, restored.GetValueAt(2));
            // A table with no values reports NaN as its start, and Clone keeps that.
            Assert.True(float.IsNaN(((AxisLimits)new TableAxisLimits().Clone()).StartValue));
        }

        [Fact]
        public void XmlOfAnotherKindGivesNoLimits()
        {
            // Null, a root element other than AxisLimits, or an unknown type attribute each yield
            // null rather than an exception.
            Assert.Null(AxisLimits.CreateFromXml(null));
            Assert.Null(AxisLimits.CreateFromXml("<Other type=\"LinearAxisLimits\" />"));
            Assert.Null(AxisLimits.CreateFromXml("<AxisLimits type=\"NoSuchLimits\" />"));
        }

        [Fact]
        public void LogarithmicScaleNormalizesDecadesAndBack()
        {
            // Stop 1000 with 4 decades puts the start at 0.1, and a value maps to log10(v / 0.1) /
            // 4; 10, for example, gives 2 / 4 = 0.5.
            var limits = new LogarithmicAxisLimits(1000f, 4f);
            var values = new[] { 0.1f, 1f, 10f, 1000f };

            Assert.True(limits.NormalizeValues(values, false));
            Assert.Equal(new[] { 0f, 0.25f, 0.5f, 1f }, values.Select(v => (float)Math.Round(v, 5)));

            Assert.True(limits.InverseNormalizedValues(values));
            // Rounding to three places absorbs the float error of the log and the power.
            Assert.Equal(new[] { 0.1f, 1f, 10f, 1000f }, values.Select(v => (float)Math.Round(v, 3)));
        }

        [Fact]
        public void AnAbsoluteAxisStaysAbsoluteWhenSavedAndLoaded()
        {
            var limits = new LinearAxisLimits(0f, 1f, 11, true, AxisLimitOrigin.Initial, null, null);
            // The surrogate selector is handed to BinaryFormatter, so the limits are written and
            // read through it.
            var formatter = new BinaryFormatter { SurrogateSelector = new SerializableSurrogateSelector() };
            var stream = new MemoryStream();
            formatter.Serialize(stream, limits);
            stream.Position = 0;

            var restored = (LinearAxisLimits)formatter.Deserialize(stream);

            Assert.True(restored.IsAbsolute);
            // Scrolling the lower bound down still starts at 0, so the restored axis still acts as
            // absolute.
            Assert.Equal(0f, restored.Scroll(ScrollOperation.Decrease, AxisBound.Lower).StartValue);
        }

        [Fact]
        public void LinearScaleMapsStartToZeroAndStopToOne()
        {
            // Start -5, step 0.5 and 41 points give a stop of -5 + 40 * 0.5 = 15, and a value maps
            // to (v + 5) / 20, so 0 gives 0.25.
            var limits = new LinearAxisLimits(-5f, 0.5f, 41);
            var values = new[] { -5f, 0f, 15f };

            Assert.True(limits.NormalizeValues(values, false));

            Assert.Equal(new[] { 0f, 0.25f, 1f }, values);
        }
    }
}
