/*
 * Builds sample graph data for demos and tests. Some sets are computed directly: random values,
 * sine, cosine, noise and a Weibull curve. Others are read from the DemoData tables (FFT values, a
 * multi-buffer spectrum and the contour array), with the square root taken of each value. Every
 * result is wrapped by GraphDataFactory.Create, most with an axis, and several methods also report
 * the array's minimum and maximum through Normalize.GetArrayMinMax. The trace methods turn each
 * column of the row-major contour array into one graph, and the two plot properties build a fresh
 * PlotData grid on every get.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Creates graph data repesenting demo data.
    /// </summary>
    public static class DemoDataFactory
    {
        #region Public static methods

        /// <summary>
        /// Creates <see cref="IGraphData"/> from file.
        /// </summary>
        public static IGraphData FromFile()
        {
            return DebugSettings.ReadDumpData();
        }

        /// <summary>
        /// Creates random graph data with high values
        /// </summary>
        public static IGraphData CreateHighRandom()
        {
            int pointCount = 401;
            // The fixed seed of 1 makes the sequence the same on every call, and Next(-100, 100)
            // yields -100..99, so every value lies in 1900..2099.
            Random rnd = new Random(1);
            float[] data = new float[pointCount];
            for (int i = 0; i < pointCount; i++)
            {
                data[i] = 2E3f + rnd.Next(-100, 100);
            }
            return GraphDataFactory.Create("High", data, Guid.Empty, new LinearDataAxis(0, 100, pointCount));
        }

        /// <summary>
        /// Creates Sinus data with 401 points
        /// </summary>
        public static IGraphData CreateSinus(float min, float max, int seed, int maxSeed)
        {
            int frequency = 4;
            int size = 401;
            Random rnd = new Random(seed);
            // Next's upper bound is exclusive, so start is 0..399 and shifts the phase of the
            // curve. The loop still writes indices 0..400 through i - start.
            int start = rnd.Next(0, size - 1);
            float[] graphData = new float[size];
            for (int i = start; i < size + start; i++)
            {
                // Each point's angle is i/400 * 4π, so 401 points cover two full periods. For
                // example, start 100 makes the first sample sin(π) = 0. The float casts keep
                // seed/maxSeed from becoming integer division, so seed 2 and maxSeed 4 give an
                // amplitude of 0.5.
                graphData[i - start] = (float) seed / (float) maxSeed * (float) Math.Sin((i / (float) (size - 1)) * frequency * Math.PI);
            }
            // The return value isn't kept, so any change Normalize.Array makes with min and max
            // lands in graphData itself.
            Normalize.Array(graphData, min, max);
            return GraphDataFactory.Create("Sinus", graphData, Guid.Empty, new LinearDataAxis(0, 100, size));
        }

        /// <summary>
        /// Create Cosinus data with 401 points
        /// </summary>
        public static IGraphData CreateCosinus(float min, float max, int seed, int maxSeed)
        {
            int size = 401;
            float[] graphData = new float[size];
            for (int i = 0; i < size; i++)
            {
                // There is no random phase here: the angle runs from 0 to 10π, which is five full
                // periods, and seed only scales the amplitude.
                graphData[i] = (float) seed / (float) maxSeed * (float) Math.Cos((i / (float) (size - 1)) * 10 * Math.PI);
            }
            Normalize.Array(graphData, min, max);
            return GraphDataFactory.Create("Cosinus", graphData, Guid.Empty, new LinearDataAxis(0, 100, size));
        }

        /// <summary>
        /// Creates Noise data with 401 points
        /// </summary>
        public static IGraphData CreateNoise(float min, float max, int seed, int maxSeed)
        {
            Random rnd = new Random(seed);
            int size = 401;
            float[] graphData = new float[size];
            for (int i = 0; i < size; i++)
            {
                // Next(0, 100) gives 0..99, so the raw values are 0.00..0.99 before
                // Normalize.Array. This overload of Create gets neither a name nor an axis.
                graphData[i] = rnd.Next(0, 100) / 100F;
            }
            Normalize.Array(graphData, min, max);
            return GraphDataFactory.Create(graphData);
        }

        /// <summary>
        /// Creates demo FFT
        /// </summary>
        public static IGraphData CreateFFT(out float min, out float max, float deltaFreq = 64f)
        {
            int size = DemoData.FFTValues.Count();
            float[] graphData = new float[size];
            for (int i = 0; i < size; i++)
                graphData[i] = (float)Math.Sqrt(DemoData.FFTValues[i]);

            min = max = float.NaN;
            Normalize.GetArrayMinMax(graphData, out min, out max);

            // deltaFreq fills the same argument position as axisStep in CreateFFTLive, so it sets
            // the spacing between points and also appears in the name, for example "Demo FFT 64".
            return GraphDataFactory.Create(String.Format("Demo FFT {0}", deltaFreq), graphData, Guid.Empty,
                new LinearDataAxis(0, deltaFreq, size, "Hz"));
        }

        /// <summary>
        /// Creates demo Weibull
        /// </summary>
        public static IGraphData CreateWeibull(out float min, out float max)
        {
            int size = 801;
            double minX, deltaX, sum, m, X, p;
            double lamda = 400, k = 2.5;

            minX = 0;
            deltaX = 2;

            sum = X = p = 0;
            float[] graphData = new float[size];
            for (int i = 0; i < size; i++)
            {
                // With 801 points and a step of 2, X runs from 0 to 1600.
                X = minX + deltaX * i;
                p = X / lamda;
                // This is the Weibull density k/λ · (x/λ)^(k-1) · e^-(x/λ)^k with λ = 400 and k =
                // 2.5. At X = 0, p is 0, so the first value is 0.
                m = k / lamda * Math.Pow(p, k - 1) * Math.Exp(-Math.Pow(p, k));
                sum += m;
                graphData[i] = (float)m;
            }

            min = max = float.NaN;
            Normalize.GetArrayMinMax(graphData, out min, out max);

            // The axis starts at minX and steps by deltaX, so each value sits at its own X.
            return GraphDataFactory.Create("Test DataSet Weibull", graphData, Guid.Empty,
                new LinearDataAxis((float)minX, (float)deltaX, size));
        }

        /// <summary>
        /// Creates demo CPB 1/3 without octave linear data axis
        /// </summary>
        public static IGraphData CreateCPB3(int index, out float min, out float max)
        {
            float frequencyA = float.NaN;
            float frequencyL = float.NaN;

            // The spectrum at the given index comes back together with two frequency values
            // through the out parameters. These are stored on the graph further down.
            float[] graphData = DemoData.GetMultiBufferSpectrumAt(index, DemoData.MultiBufferSpectrumSize, out frequencyA, out frequencyL);
            for (int i = 0; i < graphData.Length; i++)
                graphData[i] = (float)Math.Sqrt(graphData[i]);

            min = max = float.NaN;
            Normalize.GetArrayMinMax(graphData, out min, out max);

            IGraphData data = GraphDataFactory.Create("CPB spectrum", graphData, -1, Guid.Empty,
                new OctaveDataAxis(3, 13, DemoData.MultiBufferSpectrumSize, "Hz"));
            // frequencyA and frequencyL are attached under CPB_A and CPB_L so that code reading
            // the graph can find them.
            data.PropertyMap.SetValue(PropertyMap.CPB_A, frequencyA);
            data.PropertyMap.SetValue(PropertyMap.CPB_L, frequencyL);

            return data;
        }

        /// <summary>
        /// Creates demo CPB 1/1 without octave linear data axis
        /// </summary>
        public static IGraphData CreateCPB1(out float min, out float max)
        {
            float frequencyA = float.NaN;
            float frequencyL = float.NaN;

            // Unlike CreateCPB3, this always reads index 0 with 8 values, and the axis below is
            // built for the same count of 8.
            float[] graphData = DemoData.GetMultiBufferSpectrumAt(0, 8, out frequencyA, out frequencyL);
            for (int i = 0; i < graphData.Length; i++)
                graphData[i] = (float)Math.Sqrt(graphData[i]);

            min = max = float.NaN;
            Normalize.GetArrayMinMax(graphData, out min, out max);

            IGraphData data = GraphDataFactory.Create(graphData, new OctaveDataAxis(1, 5, 8, "Hz"));
            data.PropertyMap.SetValue(PropertyMap.CPB_A, frequencyA);
            data.PropertyMap.SetValue(PropertyMap.CPB_L, frequencyL);

            return data;
        }

        /// <summary>
        /// Creates demo FFT data with a random array
        /// </summary>
        public static IGraphData CreateFFTRandom(string name, string unit)
        {
            IGraphData data = null;

            int width = DemoData.ContourArrayWidth;
            // ContourArray is read as row-major with ContourArrayWidth columns, so the row count
            // is the total length divided by the width.
            int height = DemoData.ContourArray.Length / width;

            // The seed is the current millisecond, 0..999, so calls made within the same
            // millisecond pick the same column.
            Random random = new Random(DateTime.Now.Millisecond);
            // NextDouble is below 1, so after truncation c is 0..width-2 and the last column is
            // never picked.
            int c = (int)((DemoData.ContourArrayWidth - 1) * random.NextDouble());

            float[] graphData = new float[height];
            for (int row = 0; row < graphData.Length; row++)
            {
                // Row-major index: with width 50, row 2 and column 7, this reads element 107.
                graphData[row] = (float)Math.Sqrt(DemoData.ContourArray[width * row + c]);
            }

            data = GraphDataFactory.Create(name, graphData, -1, Guid.Empty,
                new LinearDataAxis(0, 40, graphData.Length, "Hz"));
            data.PropertyMap.SetValue(PropertyMap.LevelUnit, unit);

            return data;
        }

        /// <summary>
        /// Creates demo FFT Live data with the specified seed
        /// </summary>
        public static IGraphData CreateFFTLive(float seed, float maxSeed, float axisStart, float axisStep, out bool warning)
        {
            warning = false;
            IGraphData data = null;

            int width = DemoData.ContourArrayWidth;
            int height = DemoData.ContourArray.Length / width;

            float[] graphData = new float[height];
            // Truncating seed picks the column. Values outside 0..width-1 would read a
            // neighbouring row or run past the array.
            int c = (int)seed;

            for (int row = 0; row < graphData.Length; row++)
            {
                graphData[row] = (float) Math.Sqrt(DemoData.ContourArray[width * row + c]);
            }

            data = GraphDataFactory.Create("Live FFT 0029", graphData, -1, Guid.Empty,
                new LinearDataAxis(axisStart, axisStep, graphData.Length, "Hz"));
            data.PropertyMap.SetValue(PropertyMap.LevelUnit, "Pa");
            // The level axis of this graph uses LogarithmicAxisLimits.
            data.PropertyMap.SetValue(PropertyMap.LevelAxisLimits, new LogarithmicAxisLimits());

            // Seeds below 30 tag the graph with an Overload warning and set the out flag so the
            // caller can react without reading the PropertyMap.
            if (seed < 30)
            {
                data.PropertyMap.SetValue(PropertyMap.Warning, "Overload");
                warning = true;
            }

            return data;
        }

        /// <summary>
        /// Creates demo trace
        /// </summary>
        public static IGraphDataCollection CreateTrace(out float arrMax)
        {
            // This covers every column, 0 through width-1 inclusive.
            return CreateTrace(0, DemoData.ContourArrayWidth - 1, out arrMax);
        }

        /// <summary>
        /// Creates demo trace
        /// </summary>
        public static IGraphDataCollection CreateTrace(int startZIndex, int stopZIndex, out float arrMax)
        {
            arrMax = float.NaN;

            List<IGraphData> traceGroup = new List<IGraphData>();

            int width = DemoData.ContourArrayWidth;
            int height = DemoData.ContourArray.Length / width;

            // All graphs in the collection share this one axis instance.
            LinearDataAxis verticalLinearDataAxis = new LinearDataAxis(0, 40, height);

            // stopZIndex is inclusive, and each column becomes one graph of height values.
            for (int zIndex = startZIndex; zIndex <= stopZIndex; zIndex++)
            {
                float[] graphData = new float[height];
                for (int row = 0; row < graphData.Length; row++)
                {
                    graphData[row] = (float)Math.Sqrt(DemoData.ContourArray[width * row + zIndex]);
                }

                // Names are picked at random, so they can repeat. The column index appended, for
                // example "Pad 3", tells the graphs apart.
                string randomName = GetRandomName();
                IGraphData data = GraphDataFactory.Create(String.Format("{0} {1}", randomName, zIndex), graphData, -1, 
                    Guid.Empty, verticalLinearDataAxis);
                if (data != null)
                {
                    // Marks are tied to fixed columns: column 6 gets both a Warning and Info,
                    // column 2 gets a Warning and purple, and column 1 only purple. Ranges that
                    // miss these columns get no marks.
                    if (zIndex == 2 || zIndex == 6)
                        data.PropertyMap.SetValue(PropertyMap.Warning, "Overload");
                    if (zIndex == 4 || zIndex == 6)
                        data.PropertyMap.SetValue(PropertyMap.Info, "Information goes here");
                    if (zIndex == 1 || zIndex == 2)
                        data.PropertyMap.SetValue(PropertyMap.GraphColor, Colors.Purple);

                    traceGroup.Add(data);
                }
            }

            return GraphDataCollection.Create(traceGroup);
        }

        #endregion

        private static string GetRandomName()
        {
            string[] names = new string[] { "Vib signal", "Signal", "Channel", 
                "Left door - acc", "Right hand side window", "Acc signal", "Pad" };
            // Ordering by fresh GUIDs shuffles the list, so First returns an arbitrary name that
            // isn't repeatable between runs.
            var randomNames = names.OrderBy(i=> Guid.NewGuid());
            return randomNames.First();
        }
        #region IPlotData demo datasets

        /// <summary>
        /// Creates <see cref="IPlotData"/> TinyPlotData demo data set
        /// </summary>
        public static IPlotData TinyPlotData
        {
            get
            {
                // A new 4 × 5 grid is built on every get. Range i holds j*(i+1), so range 2 is 0,
                // 3, 6, 9, 12.
                IPlotData result = new PlotData(4, 5, float.NaN);
                for (int i = 0; i < 4; i++)
                {
                    float[] verticalRange = new float[5];
                    for (int j = 0; j < 5; j++)
                    {
                        verticalRange[j] = (j + 0) * (i + 1);
                    }
                    result.SetVerticalRange(i, verticalRange);
                }
                // ValidateMinMax runs once, after every range has been set.
                result.ValidateMinMax();
                return result;
            }
        }

        /// <summary>
        /// Creates <see cref="IPlotData"/> PlotData100 demo data set
        /// </summary>
        public static IPlotData PlotData100
        {
            get
            {
                int width = 20;
                int height = 30;
                IPlotData result = new PlotData(width, height, float.NaN);
                for (int i = 0; i < width; i++)
                {
                    float[] verticalRange = new float[height];
                    for (int j = 0; j < height; j++)
                    {
                        // The factor i % 3 is 0 for columns 0, 3, 6 and so on, which leaves those
                        // columns all zero apart from the overrides below.
                        verticalRange[j] = (i % 3) * (float)Math.Sin(j) * (float)Math.Cos(j + i);
                        // Three single spikes of 10, 50 and 90 stand out from a background that
                        // stays within ±2. Columns 3 and 18 are otherwise zero.
                        if (i == 3 && j == 4)
                            verticalRange[j] = 10;
                        if (i == 18 && j == 27)
                            verticalRange[j] = 50;
                        if (i == 10 && j == 15)
                            verticalRange[j] = 90;
                    }
                    result.SetVerticalRange(i, verticalRange);
                }
                result.ValidateMinMax();
                return result;
            }
        }

        #endregion
    }
}
