namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Creates graph data and graph data collections. Every graph data it makes has a property map.
    /// </summary>
    public static class GraphDataFactory
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>
        /// Milliseconds since the factory was first used; graph data take it as their time stamp.
        /// </summary>
        public static long ElapsedMilliseconds
        {
            get { return clock.ElapsedMilliseconds; }
        }

        public static IGraphData Create(string name, float[] values, int cursor, Guid id, IDataAxis axis, DataAlignment alignment, IPropertyMap propertyMap)
        {
            return new GraphData(name, id, cursor, axis, values, alignment, propertyMap ?? InternalPropertyMap.Create());
        }

        public static IGraphData Create(string name, float[] values, int cursor, Guid id, IDataAxis axis, DataAlignment alignment = DataAlignment.SingleValue)
        {
            return Create(name, values, cursor, id, axis, alignment, null);
        }

        public static IGraphData Create(string name, float[] values, Guid id, IDataAxis axis)
        {
            return Create(name, values, -1, id, axis);
        }

        public static IGraphData Create(float[] values, Guid id, IDataAxis axis)
        {
            return Create(string.Empty, values, -1, id, axis);
        }

        public static IGraphData Create(float[] values, IDataAxis axis)
        {
            return Create(string.Empty, values, -1, Guid.Empty, axis);
        }

        public static IGraphData Create(float[] values)
        {
            return Create(string.Empty, values, -1, Guid.Empty, null);
        }

        /// <summary>
        /// A copy of data (name, cursor, id, axis, alignment and properties) holding other values.
        /// </summary>
        public static IGraphData Create(IGraphData data, float[] values)
        {
            return Create(data.Name, values, data.Cursor, data.Id, data.Axis, data.Alignment, data.PropertyMap);
        }

        public static IGraphDataCollection CreateCollection(IEnumerable<IGraphData> source)
        {
            return GraphDataCollection.Create(source);
        }

        /// <summary>
        /// The existing collection with the data added.
        /// </summary>
        public static IGraphDataCollection MergeCollection(IGraphDataCollection existing, IEnumerable<IGraphData> data)
        {
            return GraphDataCollection.Merge(existing, data);
        }

        /// <summary>
        /// The existing collection without the data.
        /// </summary>
        public static IGraphDataCollection SubstractCollection(IGraphDataCollection existing, IEnumerable<IGraphData> data)
        {
            return GraphDataCollection.Subtract(existing, data);
        }
    }
}
