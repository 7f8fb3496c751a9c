/*
 * Reduces long series for display. Each compressible series from the First collection, limited to
 * the range in CompressionTransformParameters when one is set, is placed on a new linear axis. A
 * series passes through unchanged in three cases: it is not flagged Compressible, it is shorter
 * than 2000 samples, or it sits on a table axis with evenly spaced centers. A selected window of
 * up to 4000 samples is copied as is. Longer windows are cut into at most 2000 buckets, and each
 * bucket's maximum and minimum are stored as MinMaxPair data. Output keeps input order, and each
 * new series merges in the source PropertyMap.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CompressionTransform : GraphDataTransform
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompressionTransform"/> class.
        /// </summary>
        public CompressionTransform() { }

        #region Overrides

        /// <inheritdoc />
        protected override string GetNameCore()
        {
            return InternalName;
        }

        /// <inheritdoc />
        protected override IGraphDataCollectionPair TransformCore(IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage)
        {
            // Null input yields null; a null or empty First collection returns the input.
            if (data == null) return null;

            var inputData = data.First;
            if (inputData == null) return data;

            if (!inputData.Any()) return data;

            float min = float.PositiveInfinity;
            float max = float.NegativeInfinity;
            var resultData = new List<IGraphData>();
            foreach (var item in inputData)
            {
                bool compressible = false;
                // Series without a true Compressible flag pass through unchanged.
                if (!item.PropertyMap.GetValue<bool>(PropertyMap.Compressible, out compressible) || !compressible)
                {
                    resultData.Add(item);
                    continue;
                }

                // If the length is below a certain limit, don't compress.
                if (item.Length < 2000)
                {
                    resultData.Add(item);
                    continue;
                }

                // The step defaults to 1 for axes that are neither linear nor table axes.
                double step = 1;
                // Linear axes go straight to compression; other axes are tested for even spacing
                // first.
                if (!(item.Axis is LinearDataAxis))
                {
                    bool tryCompress = true;
                    // Try compress it.
                    if (item.Axis != null &&
                        item.Axis is TableDataAxis)
                    {
                        double delta = 0;
                        var toValue = item.Axis.Maximum;
                        var fromValue = item.Axis.Minimum;

                        int toIndex = item.Axis.GetIndexOf((float)toValue);
                        int fromIndex = item.Axis.GetIndexOf((float)fromValue);
                        if (toIndex > fromIndex)
                        {
                            double p = item.Axis.GetCenterValue(fromIndex);
                            double p2 = item.Axis.GetCenterValue(fromIndex + 1);
                            // The gap between the first two centers is the reference step, and
                            // every later gap must stay within 0.1% of it. With step 0.5, a gap of
                            // 0.5004 (0.08% off) still counts as even, while 0.501 (0.2% off) does
                            // not.
                            step = p2 - p;
                            if (step > 0)
                            {
                                bool not_linear = false;
                                for (int i = fromIndex + 2; i <= toIndex; i++)
                                {
                                    p = p2;
                                    p2 = item.Axis.GetCenterValue(i);
                                    delta = p2 - p;
                                    if ((Math.Abs(delta - step) / step) > 0.001)
                                    {
                                        not_linear = true;
                                        break;
                                    }
                                }
                                if (!not_linear)
                                {
                                    tryCompress = false;
                                }
                            }
                        }
                    }
                    // Evenly spaced table axes arrive here with tryCompress false and pass
                    // through. Uneven ones go on using the step measured from their first two
                    // centers.
                    if (tryCompress == false)
                    {
                        resultData.Add(item);
                        continue;
                    }
                }

                // Without an axis the full range defaults to 0..1.
                float global_from = 0;
                float global_to = 1;
                var s = (float)step;
                IDataAxis axis = item.Axis;
                if (axis != null)
                {
                    global_from = axis.Minimum;
                    global_to = axis.Maximum;
                }
                // A linear axis supplies its own step, replacing the default or measured one.
                if (axis is LinearDataAxis)
                {
                    s = (axis as LinearDataAxis).Step;
                }
                float from = global_from;
                float to = global_to;

                var pars = parameters as CompressionTransformParameters;
                if (pars != null)
                {
                    var range = pars.Range;
                    // An empty Range means the whole axis; otherwise the window comes from the
                    // parameters, which follow horizontal scrolling.
                    if (!range.IsEmpty)
                    {
                        from = range.Start;
                        to = range.Stop;
                    }
                }

                // The window is clamped to the axis bounds and then put in ascending order.
                if (from < axis.Minimum)
                {
                    from = axis.Minimum;
                }
                if (to > axis.Maximum)
                {
                    to = axis.Maximum;
                }

                if (from > to)
                {
                    Normalize.Swap(ref from, ref to);
                }

                bool visibleRangeOnly = from > global_from || to < global_to;

                // Table axes map the window ends through GetIndexOf; other axes divide by the
                // step. For example, from 10 with axis minimum 0 and step 0.5 gives start index
                // 20, and to 30 gives ceil(60) = 60.
                int startIndex = axis is TableDataAxis ? axis.GetIndexOf(from) : (int)Math.Floor((from - global_from) / s);
                int endIndex = axis is TableDataAxis ? axis.GetIndexOf(to) : (int)Math.Ceiling((to - global_from) / s);

                // Both indices are clamped into 0..Length-1.
                if (startIndex < 0)
                {
                    startIndex = 0;
                }
                if ((item != null) && (endIndex >= item.Length))
                {
                    endIndex = item.Length - 1;
                }
                if (endIndex < 0)
                {
                    endIndex = 0;
                }

                // This is an inclusive count, and the factor is ceil(count/2000). For example,
                // 3000 samples give a factor of 2 and 5000 give 3.
                var compressLength = endIndex - startIndex + 1;
                var compressFactor = (int)Math.Ceiling((float)(compressLength / 2000f));

                // A factor of 1 or 2, meaning up to 4000 samples, copies the window without
                // reduction.
                if (compressFactor <= 2)
                {
                    var values = new float[compressLength];
                    float min1 = float.PositiveInfinity;
                    float max1 = float.NegativeInfinity;
                    for (int i = startIndex; i <= endIndex; i++)
                    {
                        var v = item[i];
                        if (v < min1) min1 = v;
                        if (v > max1) max1 = v;
                        values[i - startIndex] = v;
                    }
                    // The new axis starts at from with step (to - from)/count. For example, window
                    // 10..30 over 40 samples gives a step of 0.5.
                    var st = (to - from) / compressLength;
                    var a = new LinearDataAxis(from, st, compressLength, item.Axis?.Unit);
                    var res = GraphDataFactory.Create(item.Name, values, -1, item.Id, a, DataAlignment.SingleValue);
                    res.PropertyMap.Merge(item.PropertyMap, null);

                    if (min1 < min) min = min1;
                    if (max1 > max) max = max1;

                    resultData.Add(res);
                }
                else
                {
                    // Divide the original data in parts of compressFactor samples.
                    int parts = compressLength / compressFactor;
                    // Counts the buckets rounded up. For 5000 samples with factor 3, integer
                    // division gives 1666, and 1666 × 3 = 4998 is short of 5000. One more bucket
                    // therefore takes the last 2 samples, for 1667 buckets.
                    int d = parts * compressFactor;
                    int ok = d - compressLength;
                    if (ok < 0) parts += 1;
                    var values = new float[parts * 2];

                    float min1 = float.PositiveInfinity;
                    float max1 = float.NegativeInfinity;
                    for (int i = 0; i < parts; i++)
                    {
                        // Bucket i covers factor samples from its start; the last bucket may be
                        // cut off at the series end.
                        int start = startIndex + i * compressFactor;
                        int end = start + (compressFactor - 1);
                        if (end > item.Length - 1)
                        {
                            end = item.Length - 1;
                        }

                        float localMin = float.PositiveInfinity;
                        float localMax = float.NegativeInfinity;

                        for (int j = start; j <= end; j++)
                        {
                            float v = item[j];
                            // Samples for which IsNumber is false are ignored. A bucket with no
                            // samples left stores negative infinity as its maximum and positive
                            // infinity as its minimum.
                            if (!v.IsNumber())
                            {
                                continue;
                            }

                            float valueMin = v;
                            float valueMax = v;

                            if (valueMin < localMin) localMin = valueMin;
                            if (valueMax > localMax) localMax = valueMax;
                        }
                        // Each bucket writes its maximum first and then its minimum, which is the
                        // layout labelled MinMaxPair.
                        values[i * 2] = localMax;
                        values[i * 2 + 1] = localMin;

                        if (localMin < min1) { min1 = localMin; }
                        if (localMax > max1) { max1 = localMax; }
                    }

                    if (min1 < min) { min = min1; }
                    if (max1 > max) { max = max1; }

                    // Gives one axis step per bucket. For example, window 0..5000 over 1667
                    // buckets gives a step of about 3.
                    var st = (float)(to - from) / parts;
                    var axis1 = new LinearDataAxis(from, st, parts, item.Axis?.Unit);
                    var gr = GraphDataFactory.Create(item.Name, values, -1, item.Id, axis1, DataAlignment.MinMaxPair);
                    gr.PropertyMap.Merge(item.PropertyMap, null);
                    resultData.Add(gr);
                }
            }

            storage.Contains(PropertyMap.ReRun);

            // The result collection is built from resultData in input order; the input's Second
            // collection is not read.
            return GraphDataFactory.CreateCollection(resultData).ToPair();
        }

        #endregion

        /// <summary>
        /// Also returned by CompressionTransformParameters.GetNameCore, so the parameters report
        /// the transform's name.
        /// </summary>
        public static string InternalName = "CompressionTransform";
    }
}
