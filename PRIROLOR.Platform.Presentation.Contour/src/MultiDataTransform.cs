/*
 * Base class for transforms that accept both graph data collection pairs and plot data. Each
 * public PrepareTransform and Transform overload forwards its arguments to the protected core
 * overload for the same data type. The compile-time type of the data argument picks which
 * overload, and so which core method, runs.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// A subclass must implement both abstract TransformCore overloads, even if it only ever
    /// handles one of the two data kinds.
    /// </summary>
    public abstract class MultiDataTransform : DataTransform, IGraphDataTransform, IPlotDataTransform
    {
        /// <summary>
        /// Transforms graph data.
        /// </summary>
        protected abstract IGraphDataCollectionPair TransformCore(IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage);

        /// <summary>
        /// Transforms plot data.
        /// </summary>
        protected abstract IPlotData TransformCore(IPlotData data, TransformParameters parameters, IPropertyMap storage);

        public void PrepareTransform(IGraphDataCollectionPair data, TransformParameters parameters,
            IPropertyMap storage)
        {
            PrepareTransformCore(data, parameters, storage);
        }

        public IGraphDataCollectionPair Transform(IGraphDataCollectionPair data, TransformParameters parameters,
            IPropertyMap storage)
        {
            return TransformCore(data, parameters, storage);
        }

        public void PrepareTransform(IPlotData data, TransformParameters parameters, IPropertyMap storage)
        {
            PrepareTransformCore(data, parameters, storage);
        }

        public IPlotData Transform(IPlotData data, TransformParameters parameters, IPropertyMap storage)
        {
            return TransformCore(data, parameters, storage);
        }

        protected virtual void PrepareTransformCore(IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage)
        {
            // Default implementation does nothing.
        }

        /// <summary>
        /// Both prepare hooks do nothing by default, so a subclass overrides only the one for the
        /// data kind that needs preparation.
        /// </summary>
        protected virtual void PrepareTransformCore(IPlotData data, TransformParameters parameters, IPropertyMap storage)
        {
            // Default implementation does nothing.
        }
    }
}
