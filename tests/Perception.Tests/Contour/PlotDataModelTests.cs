/*
 * Tests plot data models. An axis label containing XML-special characters must survive a round
 * trip through XML. A cloned CompositePlotData must still raise change events. A long series on an
 * uneven table axis passed through CompressionTransform must keep its samples, unit and
 * properties. Merging graph data collections must keep one item per id.
 */
using System;
using System.ComponentModel;
using System.Linq;
using PRIROLOR.Platform.Presentation.Contour;
using Xunit;

namespace Perception.Tests.Contour
{
    public class PlotDataModelTests
    {
        [Fact]
        public void AxisLabelWithXmlCharactersRoundTripsThroughXml()
        {
            // The label holds an apostrophe, angle brackets and an ampersand, all of which must be
            // escaped in XML and come back unchanged.
            var axis = new AxisData(new LinearAxisLimits(0f, 1f, 11), "Driver's <rpm> & load", "Max", false, true);

            AxisData restored = AxisData.CreateFromXml(((IXmlPersist)axis).ToXml());

            Assert.Equal("Driver's <rpm> & load", restored.Label);
            Assert.Equal("Max", restored.Prefix);
        }

        [Fact]
        public void ClonedPlotDataReportsItsLevelAxisChanges()
        {
            // Only the clone is observed, so this checks that cloning leaves change notification
            // working on the new object.
            var clone = (CompositePlotData)new CompositePlotData().Clone();
            var changed = new System.Collections.Generic.List<string>();
            clone.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            clone.LevelAxisLimits = new LinearAxisLimits(0f, 10f, 11);
            clone.LevelAxisLabel = "dB";

            Assert.Contains("LevelAxisLimits", changed);
            Assert.Contains("LevelAxisLabel", changed);
        }

        [Fact]
        public void CompressedSeriesOnUnevenTableAxisKeepsAllSamplesUnitAndProperties()
        {
            // 3000 samples; the first centre spacing is 10, all later ones 1.
            var table = Enumerable.Range(0, 3000).Select(i => i == 0 ? 0f : 9f + i).ToArray();
            var values = Enumerable.Range(0, 3000).Select(i => (float)i).ToArray();
            IGraphData data = GraphDataFactory.Create("trace", values, Guid.NewGuid(), new TableDataAxis(table, "s"));
            // The series is marked compressible, and a warning is set so the test can see that
            // properties survive the transform.
            data.PropertyMap.SetValue(PropertyMap.Compressible, true);
            data.PropertyMap.SetValue(PropertyMap.Warning, "clipped");

            // The transform takes and returns a pair of collections. First.Single requires exactly
            // one series in the first collection of the result.
            IGraphData result = new CompressionTransform()
                .Transform(GraphDataFactory.CreateCollection(new[] { data }).ToPair(), new CompressionTransformParameters(), InternalPropertyMap.Create())
                .First.Single();

            Assert.Equal(3000, result.Length);
            // Each value equals its index, so 2999 at the last position shows that no sample was
            // dropped or averaged.
            Assert.Equal(2999f, result[2999]);
            Assert.Equal("s", result.Axis.Unit);
            Assert.Equal("clipped", result.PropertyMap.GetValueOrNull<string>(PropertyMap.Warning));
        }

        [Fact]
        public void MergeKeepsOneItemPerIdWhenTheExistingCollectionRepeatsAnId()
        {
            Guid id = Guid.NewGuid();
            var existing = GraphDataFactory.CreateCollection(new[]
            {
                GraphDataFactory.Create("a1", new[] { 1f }, id, null),
                GraphDataFactory.Create("a2", new[] { 2f }, id, null),
            });

            // The existing collection holds two items sharing one id, and the new item has a fresh
            // id. The result must have two items including b, so only one item with the shared id
            // is kept.
            var merged = GraphDataFactory.MergeCollection(existing, new[] { GraphDataFactory.Create("b", new[] { 3f }, Guid.NewGuid(), null) });

            Assert.Equal(2, merged.Count);
            Assert.Contains(merged, x => x.Name == "b");
        }
    }
}
