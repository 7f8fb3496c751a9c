/*
 * Appends a scaled copy of each input series, so the result holds the original series followed by
 * copies whose values are ten times larger. The static constructor registers one instance with
 * Transformers. CreateTransformerParameters hands out a parameter object whose name is the same
 * string as the transform's name.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Collections.Generic;

    /// <summary>
    /// Creates clones of data.
    /// </summary>
    /// <remarks>This class only used internally.</remarks>
    internal class CloneDataTransform : GraphDataTransform
    {
        /// <summary>
        /// Runs once before the type is first used, and that includes the first call to
        /// CreateTransformerParameters. Asking for parameters is therefore enough to get the
        /// transform registered.
        /// </summary>
        static CloneDataTransform()
        {
            // 注册转换
            Transformers.Register(new CloneDataTransform());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CloneDataTransform"/> class.
        /// </summary>
        public CloneDataTransform()
        {
        }

        /// <inheritdoc />
        protected override IGraphDataCollectionPair TransformCore(IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage)
        {
            // 确保数据不为 空
            if (GraphDataCollectionPair.IsNullOrEmpty(data))
            {
                // Null or empty input is handed back unchanged.
                return data;
            }

            // Without parameters the transform does nothing and returns the input pair itself.
            if (parameters == null)
            {
                return data;
            }

            const float multiplicator = 10;

            // The capacity is twice the input count because each series appears once as is and
            // once scaled. For example, 3 series give 6 entries, with the 3 originals first.
            var result = new List<IGraphData>(data.First.Count * 2);
            result.AddRange(data.First);
            foreach (var graphData in data.First)
            {
                float[] values = graphData.GetValues();
                for (int i = 0; i < values.Length; i++)
                {
                    // Each sample is multiplied by the constant, so a value of 0.5 becomes 5.
                    values[i] = values[i] * multiplicator;
                }
                // The copy keeps the name, cursor, id, axis and alignment of its source, so only
                // its values differ.
                result.Add(GraphDataFactory.Create(graphData.Name, values, graphData.Cursor, graphData.Id, graphData.Axis, graphData.Alignment));
            }

            // Only the First collection of the input pair is read, and the result is wrapped back
            // into a pair.
            return GraphDataCollection.Create(result).ToPair();
        }

        /// <inheritdoc />
        protected override string GetNameCore()
        {
            return "CloneDataTransform";
        }

        /// <summary>
        /// Creates the transformer parameters.
        /// </summary>
        /// <returns></returns>
        public static TransformParameters CreateTransformerParameters()
        {
            return new _TransformParameters();
        }

        /// <summary>
        /// This is the parameter type returned by CreateTransformerParameters, and its name is the
        /// same string as the transform's.
        /// </summary>
        private class _TransformParameters : TransformParameters
        {
            public _TransformParameters()
                : base(true) { }

            protected override string GetNameCore()
            {
                return "CloneDataTransform";
            }
        }
    }
}
