/*
 * Base class for transforms of graph data collection pairs. The public PrepareTransform and
 * Transform methods pass their arguments unchanged to protected core methods. Subclasses must
 * supply TransformCore and may override PrepareTransformCore.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    public abstract class GraphDataTransform : DataTransform, IGraphDataTransform
    {
        /// <summary>
        /// Transforms graph data.
        /// </summary>
        protected abstract IGraphDataCollectionPair TransformCore(IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage);

        /// <inheritdoc/>
        public void PrepareTransform(IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage)
        {
            PrepareTransformCore(data, parameters, storage);
        }

        /// <inheritdoc/>
        public IGraphDataCollectionPair Transform(IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage)
        {
            return TransformCore(data, parameters, storage);
        }

        /// <summary>
        /// Virtual with an empty body, so a subclass that needs no preparation step can skip
        /// overriding it, and PrepareTransform then has no effect.
        /// </summary>
        protected virtual void PrepareTransformCore(IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage)
        {
            // Default implementation does nothing.
        }
    }
}
