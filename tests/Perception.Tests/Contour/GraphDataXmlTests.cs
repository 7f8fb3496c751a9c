/*
 * Tests XML persistence of graph data. Values are written as base64 inside a CDATA section and
 * restored through GraphData.CreateFromXml together with the name and the axis. The sample values
 * include float.MaxValue and 3e-7, so the round trip must keep the exact bits. A restored item
 * carries the IsXmlRestored flag, and a document without an axis element falls back to an
 * IndexDataAxis.
 */
using System;
using PRIROLOR.Platform.Presentation.Contour;
using Xunit;

namespace Perception.Tests.Contour
{
    public class GraphDataXmlTests
    {
        [Fact]
        public void GraphDataWithTableAxisRoundTripsThroughBase64()
        {
            var values = new[] { 0.5f, -1.25f, float.MaxValue, 3e-7f };
            var axis = new TableDataAxis(new[] { 10f, 20f, 40f, 80f }, "Hz");
            IGraphData data = GraphDataFactory.Create("trace", values, Guid.Empty, axis);

            string xml = ((IXmlPersist)data).ToXml();

            Assert.True(GraphData.CreateFromXml(xml, false, out IGraphData restored));
            Assert.Equal("trace", restored.Name);
            Assert.Equal(values, restored.GetValues());
            Assert.IsType<TableDataAxis>(restored.Axis);
            // Table axis centres are the given table entries, so index 2 gives 40.
            Assert.Equal(40f, ((TableDataAxis)restored.Axis).GetCenterValue(2));
            Assert.True(restored.PropertyMap.GetValue(PropertyMap.IsXmlRestored, out bool isRestored) && isRestored);
        }

        [Fact]
        public void GraphDataWithoutAxisElementRestoresWithIndexAxis()
        {
            IGraphData data = GraphDataFactory.Create("trace", new[] { 1f, 2f, 3f }, Guid.Empty, null);
            var doc = System.Xml.Linq.XDocument.Parse(((IXmlPersist)data).ToXml());
            // The axis element is removed from the written XML to force the fallback to an index
            // axis.
            doc.Root.Element(DataAxis.XmlElementName).Remove();

            Assert.True(GraphData.CreateFromXml(doc.ToString(), false, out IGraphData restored));
            Assert.Equal(new[] { 1f, 2f, 3f }, restored.GetValues());
            Assert.IsType<IndexDataAxis>(restored.Axis);
        }

        [Fact]
        public void Base64IsFoundOnlyInsideCData()
        {
            string encoded = BytesEncoder.ToBase64String(new[] { 1f, 2f });

            Assert.True(BytesEncoder.FindBase64String("\r\n <![CDATA[" + encoded + "]]>\n", out string found));
            Assert.Equal(new[] { 1f, 2f }, BytesEncoder.FromBase64String(found));
            // FindBase64String succeeds only for base64 wrapped in a non-empty CDATA section, with
            // surrounding whitespace and line breaks allowed. Bare base64 and an empty CDATA
            // section both fail.
            Assert.False(BytesEncoder.FindBase64String(encoded, out _));
            Assert.False(BytesEncoder.FindBase64String("<![CDATA[]]>", out _));
        }
    }
}
