/*
 * Converts series with complex alignment into real-valued SingleValue series, chosen by the
 * ComplexMode in ComplexModeTransformParameters. The output is magnitude, phase in degrees, real
 * part or imaginary part, or two of these split across the First and Second collections of the
 * returned pair. Once any complex series is found, only the complex series from the input's First
 * collection are used, and a series whose GetComplexValues call fails is skipped. Each output
 * keeps the source name, cursor, id and axis and gets a LevelUnitType tag. It also gets axis
 * limits that depend on the part it holds: logarithmic defaults for magnitude, bipolar for phase,
 * linear for real and imaginary.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Numerics;

    /// <summary>
    /// Complex transformer.
    /// </summary>
    public class ComplexModeTransform : GraphDataTransform
    {
        public ComplexModeTransform() { }

        /// <summary>
        /// This one name is returned both here and by ComplexModeTransformParameters.GetNameCore,
        /// so the transform and its parameters report the same name.
        /// </summary>
        public static string InternalName => "ComplexModeTransform";

        protected override string GetNameCore()
        {
            return InternalName;
        }

        protected override IGraphDataCollectionPair TransformCore(IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage)
        {
            // Null or empty input is returned unchanged.
            if (GraphDataCollectionPair.IsNullOrEmpty(data)) return data;

            // Collects the complex series in input order; series with any other alignment are not
            // carried into the result.
            var complexData = new LinkedList<IGraphData>();
            foreach (var item in data.First)
            {
                if (item.Alignment == DataAlignment.Complex)
                {
                    complexData.AddLast(item);
                }
            }

            // When no series is complex, the input is returned as is, so purely real data passes
            // through untouched.
            if (!complexData.Any()) return data;

            var pars = parameters as ComplexModeTransformParameters;
            // Null parameters, or parameters of any other type, also leave the input unchanged.
            if (pars == null) return data;

            var complexTransformMode = pars.ComplexMode;

            var graphData = complexData.FirstOrDefault();
            if (graphData == null) return data;

            switch (complexTransformMode)
            {
                case ComplexMode.Magnitude:
                    {
                        var result = new LinkedList<IGraphData>();
                        foreach (var item in complexData)
                        {
                            // GetComplexValues supplies separate real and imaginary arrays; a
                            // series for which it returns false adds nothing to the result. The
                            // loop reads item.Length entries from both arrays, so each must hold
                            // at least that many.
                            if (item.GetComplexValues(out var realData, out var imagData))
                            {
                                float[] magnitude = new float[item.Length];
                                for (int i = 0; i < item.Length; i++)
                                {
                                    var complex = new Complex(realData[i], imagData[i]);
                                    // For example, real part 3 and imaginary part 4 give a
                                    // magnitude of 5.
                                    magnitude[i] = (float)complex.Magnitude;
                                }
                                // The source PropertyMap is passed in so existing settings such as
                                // limits and unit carry over to the magnitude graph.
                                var graph = GraphDataFactory.Create(item.Name, magnitude, item.Cursor, item.Id, item.Axis, DataAlignment.SingleValue, item.PropertyMap);

                                // A non-null axis-limit entry that is already present is kept;
                                // only a missing or null entry gets logarithmic limits.
                                if (!graph.PropertyMap.GetValue(PropertyMap.LevelAxisLimits, out object axisLimits) || (axisLimits == null))
                                {
                                    graph.PropertyMap.SetValue(PropertyMap.LevelAxisLimits, new LogarithmicAxisLimits());
                                }
                                graph.PropertyMap.SetValue(PropertyMap.LevelUnitType, ComplexPartShortName.Magnitude);
                                result.AddLast(graph);
                            }
                        }
                        return GraphDataCollection.Create(result).ToPair();
                    }
                case ComplexMode.Phase:
                    {
                        var phase = new LinkedList<IGraphData>();
                        foreach (var item in complexData)
                        {
                            if (item.GetComplexValues(out var realData, out var imagData))
                            {
                                float[] values = new float[item.Length];
                                for (int i = 0; i < item.Length; i++)
                                {
                                    var c = new Complex(realData[i], imagData[i]);
                                    // ToDeg converts to degrees and also shifts angles below -170°
                                    // up by a full turn.
                                    values[i] = ToDeg(c.Phase);
                                }

                                var graph = GraphDataFactory.Create(item.Name, values, item.Cursor, item.Id, item.Axis, DataAlignment.SingleValue, item.PropertyMap);
                                // Phase graphs always get bipolar limits of 200 with autoscale
                                // origin, replacing any existing entry, together with the unit
                                // "Deg".
                                graph.PropertyMap.SetValue(PropertyMap.LevelAxisLimits, new BipolarAxisLimits(200f, AxisLimitOrigin.Autoscale));
                                graph.PropertyMap.SetValue(PropertyMap.LevelUnit, "Deg");
                                graph.PropertyMap.SetValue(PropertyMap.LevelUnitType, ComplexPartShortName.Phase);

                                phase.AddLast(graph);
                            }
                        }
                        return GraphDataCollection.Create(phase).ToPair();
                    }
                // Magnitudes go to First and phases to Second, matched by position in the two
                // lists.
                case ComplexMode.MagnitudePhase:
                    {
                        var magn = new LinkedList<IGraphData>();
                        var phase = new LinkedList<IGraphData>();
                        foreach (var item in complexData)
                        {
                            if (item.GetComplexValues(out var realData, out var imagData))
                            {
                                float[] values1 = new float[item.Length];
                                float[] values2 = new float[item.Length];
                                for (int i = 0; i < item.Length; i++)
                                {
                                    var c = new Complex(realData[i], imagData[i]);
                                    values1[i] = (float)c.Magnitude;
                                    values2[i] = ToDeg(c.Phase);
                                }

                                var graph1 = GraphDataFactory.Create(item.Name, values1, item.Cursor, item.Id, item.Axis, DataAlignment.SingleValue, item.PropertyMap);
                                if (!graph1.PropertyMap.GetValue(PropertyMap.LevelAxisLimits, out object axisLimits) || (axisLimits == null))
                                {
                                    graph1.PropertyMap.SetValue(PropertyMap.LevelAxisLimits, new LogarithmicAxisLimits());
                                }
                                graph1.PropertyMap.SetValue(PropertyMap.LevelUnitType, ComplexPartShortName.Magnitude);

                                // The phase graph does not receive the source PropertyMap; its
                                // limits, unit and tag are set explicitly below.
                                var graph2 = GraphDataFactory.Create(item.Name, values2, item.Cursor, item.Id, item.Axis, DataAlignment.SingleValue);
                                graph2.PropertyMap.SetValue(PropertyMap.LevelAxisLimits, new BipolarAxisLimits(200f, AxisLimitOrigin.Autoscale));
                                graph2.PropertyMap.SetValue(PropertyMap.LevelUnit, "Deg");
                                graph2.PropertyMap.SetValue(PropertyMap.LevelUnitType, ComplexPartShortName.Phase);

                                magn.AddLast(graph1);
                                phase.AddLast(graph2);
                            }
                        }

                        return new GraphDataCollectionPair(GraphDataCollection.Create(magn), GraphDataCollection.Create(phase));
                    }
                // The magnitude goes to First, and the raw real or imaginary array, chosen by the
                // mode, goes to Second.
                case ComplexMode.MagnitudeReal:
                case ComplexMode.MagnitudeImaginary:
                    {
                        var modeResult = new LinkedList<IGraphData>();
                        var otherResult = new LinkedList<IGraphData>();
                        foreach (var item in complexData)
                        {
                            if (item.GetComplexValues(out var realData, out var imagData))
                            {
                                float[] values = new float[item.Length];
                                for (int i = 0; i < item.Length; i++)
                                {
                                    var c = new Complex(realData[i], imagData[i]);
                                    values[i] = (float)c.Magnitude;
                                    Trace.Assert(imagData[i] == (float)c.Imaginary); // just in case
                                }
                                var graph1 = GraphDataFactory.Create(item.Name, values, item.Cursor, item.Id, item.Axis, DataAlignment.SingleValue, item.PropertyMap);
                                if (!graph1.PropertyMap.GetValue(PropertyMap.LevelAxisLimits, out object axisLimits) || (axisLimits == null))
                                {
                                    graph1.PropertyMap.SetValue(PropertyMap.LevelAxisLimits, new LogarithmicAxisLimits());
                                }

                                // The chosen realData or imagData array becomes the series values
                                // directly, without conversion.
                                var graph2 = GraphDataFactory.Create(item.Name, complexTransformMode == ComplexMode.MagnitudeReal ? realData : imagData, item.Cursor, item.Id, item.Axis, DataAlignment.SingleValue);
                                graph2.PropertyMap.SetValue(PropertyMap.LevelAxisLimits, new LinearAxisLimits());
                                // The source LevelUnit, if present, is copied only to the real or
                                // imaginary graph; the magnitude graph keeps whatever the source
                                // PropertyMap gave it.
                                if (item.PropertyMap.GetValue(PropertyMap.LevelUnit, out string unit))
                                {
                                    graph2.PropertyMap.SetValue(PropertyMap.LevelUnit, unit);
                                }


                                graph1.PropertyMap.SetValue(PropertyMap.LevelUnitType, ComplexPartShortName.Magnitude);
                                graph2.PropertyMap.SetValue(PropertyMap.LevelUnitType, complexTransformMode == ComplexMode.MagnitudeReal ? ComplexPartShortName.Real : ComplexPartShortName.Imaginary);

                                modeResult.AddLast(graph1);
                                otherResult.AddLast(graph2);
                            }
                        }
                        return new GraphDataCollectionPair(GraphDataCollection.Create(modeResult), GraphDataCollection.Create(otherResult));
                    }
                // Produces one collection holding either real or imaginary parts. Linear limits
                // are added only when the copied PropertyMap has none.
                case ComplexMode.Real:
                case ComplexMode.Imaginary:
                    {
                        var realResult = new LinkedList<IGraphData>();
                        foreach (var item in complexData)
                        {
                            if (item.GetComplexValues(out var realData, out var imagData))
                            {
                                var graph = GraphDataFactory.Create(item.Name, complexTransformMode == ComplexMode.Real ? realData : imagData, item.Cursor, item.Id, item.Axis, DataAlignment.SingleValue, item.PropertyMap);
                                if (!graph.PropertyMap.GetValue(PropertyMap.LevelAxisLimits, out object axisLimits) || (axisLimits == null))
                                {
                                    graph.PropertyMap.SetValue(PropertyMap.LevelAxisLimits, new LinearAxisLimits());
                                }
                                graph.PropertyMap.SetValue(PropertyMap.LevelUnitType, complexTransformMode == ComplexMode.Real ? ComplexPartShortName.Real : ComplexPartShortName.Imaginary);
                                realResult.AddLast(graph);
                            }
                        }
                        return GraphDataCollection.Create(realResult).ToPair();
                    }
                // Keeps both parts of every series. Imaginary graphs get the source PropertyMap,
                // while real graphs get only the source LevelUnit copied over.
                case ComplexMode.RealImaginary:
                    {
                        var realResult = new LinkedList<IGraphData>();
                        var imaginaryResult = new LinkedList<IGraphData>();
                        foreach (var item in complexData)
                        {
                            if (item.GetComplexValues(out var realData, out var imagData))
                            {
                                var realGraph = GraphDataFactory.Create(item.Name, realData, item.Cursor, item.Id, item.Axis, DataAlignment.SingleValue);
                                var imagGraph = GraphDataFactory.Create(item.Name, imagData, item.Cursor, item.Id, item.Axis, DataAlignment.SingleValue, item.PropertyMap);
                                if (!realGraph.PropertyMap.GetValue(PropertyMap.LevelAxisLimits, out object axisLimits1) || (axisLimits1 == null))
                                {
                                    realGraph.PropertyMap.SetValue(PropertyMap.LevelAxisLimits, new LinearAxisLimits());
                                }
                                if (!imagGraph.PropertyMap.GetValue(PropertyMap.LevelAxisLimits, out object axisLimits2) || (axisLimits2 == null))
                                {
                                    imagGraph.PropertyMap.SetValue(PropertyMap.LevelAxisLimits, new LinearAxisLimits());
                                }

                                if (item.PropertyMap.GetValue(PropertyMap.LevelUnit, out string unit))
                                {
                                    realGraph.PropertyMap.SetValue(PropertyMap.LevelUnit, unit);
                                }

                                realGraph.PropertyMap.SetValue(PropertyMap.LevelUnitType, ComplexPartShortName.Real);
                                imagGraph.PropertyMap.SetValue(PropertyMap.LevelUnitType, ComplexPartShortName.Imaginary);

                                realResult.AddLast(realGraph);
                                imaginaryResult.AddLast(imagGraph);
                            }
                        }
                        // The imaginary collection is passed as First and the real collection as
                        // Second.
                        return new GraphDataCollectionPair(GraphDataCollection.Create(imaginaryResult), GraphDataCollection.Create(realResult));
                    }
                // A mode not listed above returns null rather than the input.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Multiplies by 180/π and adds 360 to anything below -170°. For example, -175° becomes
        /// 185° while -90° stays. Since Complex.Phase lies between -π and π, results fall between
        /// -170 and 190.
        /// </summary>
        private static float ToDeg(double radians)
        {
            double degrees = radians * 57.29577951308232;
            if (degrees < -170.0)
            {
                degrees += 360.0;
            }
            return (float)degrees;
        }

        /// <summary>
        /// Short tags stored under PropertyMap.LevelUnitType to mark which complex part a series
        /// holds.
        /// </summary>
        private static class ComplexPartShortName
        {
            public static string Magnitude = "Mg";
            public static string Phase = "Ph";
            public static string Real = "Re";
            public static string Imaginary = "Im";
        }
    }
}
