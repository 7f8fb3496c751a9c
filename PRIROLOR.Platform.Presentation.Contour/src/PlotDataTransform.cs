/*
 * Base class for plot-data transforms whose public PrepareTransform and Transform methods pass
 * their arguments straight to protected core methods. Subclasses must implement TransformCore and
 * may override PrepareTransformCore.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    public abstract class PlotDataTransform : DataTransform, IPlotDataTransform
    {
        /// <summary>
        /// Transforms plot data.
        /// </summary>
        protected abstract IPlotData TransformCore(IPlotData data, TransformParameters parameters, IPropertyMap storage);

        /// <inheritdoc/>
        public void PrepareTransform(IPlotData data, TransformParameters parameters, IPropertyMap storage)
        {
            PrepareTransformCore(data, parameters, storage);
        }

        /// <inheritdoc/>
        public IPlotData Transform(IPlotData data, TransformParameters parameters, IPropertyMap storage)
        {
            return TransformCore(data, parameters, storage);
        }

        /// <summary>
        /// Empty by default, so PrepareTransform does nothing unless a subclass overrides this
        /// hook.
        /// </summary>
        protected virtual void PrepareTransformCore(IPlotData data, TransformParameters parameters, IPropertyMap storage)
        {
            // Default implementation does nothing.
        }
    }
}
