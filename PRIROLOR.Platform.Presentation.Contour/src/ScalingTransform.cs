/*
 * Registered under the name ScalingTransform, it multiplies every value of graph data or plot data
 * by the factor from ScalingTransformParameters. Both PrepareTransform overloads do nothing. Each
 * Transform returns its input unchanged when the data is null or the parameters are of another
 * type. Otherwise it builds new scaled arrays rather than writing into the input's arrays.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Linq;

    /// <summary>
    /// Multiplies graph or plot data by the factor of its <see cref="ScalingTransformParameters"/>.
    /// </summary>
    public class ScalingTransform : IGraphDataTransform, IPlotDataTransform
    {
        public const string InternalName = "ScalingTransform";

        public string Name { get { return InternalName; } }

        public void PrepareTransform(IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage)
        {
        }

        public void PrepareTransform(IPlotData data, TransformParameters parameters, IPropertyMap storage)
        {
        }

        public IGraphDataCollectionPair Transform(IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage)
        {
            var scaling = parameters as ScalingTransformParameters;
            if (data == null || scaling == null)
                return data;
            return new GraphDataCollectionPair(Scale(data.First, scaling.Factor), Scale(data.Second, scaling.Factor));
        }

        public IPlotData Transform(IPlotData data, TransformParameters parameters, IPropertyMap storage)
        {
            var scaling = parameters as ScalingTransformParameters;
            if (data == null || scaling == null)
                return data;
            // Scaling works on a copy of the data; once every vertical range has been replaced,
            // ValidateMinMax runs a single time on the result.
            IPlotData result = data.Copy(false);
            for (int i = 0; i < result.HorizontalLength; i++)
                result.SetVerticalRange(i, Scale(result.GetVerticalRange(i), scaling.Factor), false);
            result.ValidateMinMax();
            return result;
        }

        private static IGraphDataCollection Scale(IGraphDataCollection collection, float factor)
        {
            // A null collection stays null, so a pair with one side missing keeps that side
            // missing.
            if (collection == null)
                return null;
            return GraphDataFactory.CreateCollection(collection.Select(x => GraphDataFactory.Create(x, Scale(x.GetValues(), factor))).ToList());
        }

        private static float[] Scale(float[] values, float factor)
        {
            if (values == null)
                return null;
            // A new array leaves the source values intact; with factor 2, {1, -3.5} becomes {2,
            // -7}.
            var scaled = new float[values.Length];
            for (int i = 0; i < values.Length; i++)
                scaled[i] = values[i] * factor;
            return scaled;
        }
    }
}
