/*
 * Wraps a native MATLAB plotter object to draw contour plots, and difference plots of two data
 * sets, from scattered x/y/z samples. When MATLAB is supported, the constructor first triggers a
 * one-time static warm-up that builds a separate plotter on a background task. It then starts its
 * own background task to build the instance plotter. Both plot methods wait for that task, replace
 * empty input with a small default triangle, work out axis ranges (fixed, or padded outward by 5
 * percent), turn iso-line and label settings into 0/1 flags, and pass everything to the plotter.
 * They return null after disposal, when MATLAB is unsupported, or when the plotter failed to
 * build.
 */
using System;
using System.Linq;
using PerceptionMATLABNative;
using System.Threading.Tasks;
using Perception.Core.Diagnostics;

namespace Perception.MATLAB
{
    /// <summary>
    /// Encapsulates the COM dispatch interface to a piece of Matlab software that creates contour plots.
    /// </summary>
    public class MatlabContourPlot : IDisposable
    {

        /// <summary>
        /// Does nothing when MATLAB is unsupported, leaving both the plotter and its creation task
        /// null, so every later plot call returns null.
        /// </summary>
        public MatlabContourPlot()
        {
            if (MatlabSupport.IsMATLABSupported)
            {
                // Called before the instance task starts; its static flag means only the first
                // construction in the process starts the warm-up plotter.
                MatlabContourPlot.InitializeOnUI();
                // Building the plotter runs off the calling thread; the catch inside the task lets
                // it complete normally on failure, so later Wait calls do not throw and _plotter
                // just stays null.
                _plotterCreationTask = Task.Factory.StartNew(() => 
                {
                    try
                    {
                        _plotter = new MatlabPlotter();
                    }
                    catch (Exception ex)
                    {
                        DiagnosticsLogger.ReportException(ex);

                        DiagnosticsLogger.Assert(false, @"Delete the cache folder: %TEMP%\USER\mcrCacheX.X"); // tell the user how to recover
                    }
                });
            }
        }

        /// <summary>
        /// The string that shall appear on the x axis of the matlab plots.
        /// </summary>
        public string LabelXAxis    { get; set; }
        public string LabelYAxis    { get; set; }
        public string LabelZAxis    { get; set; }

        /// <summary>
        /// Show the diagnostic Matlab window?
        /// This is good for diagnostic and development purposes.
        /// </summary>
        public bool   ShowMatlabWindow { get; set; }


        /// <summary>
        /// Starts as an empty 0x0 array; the plot methods also replace a null value with an empty
        /// array before passing it on.
        /// </summary>
        public double[,] Colorbar { get; set; } = new double[,] { };

        public double FixedXMin
        {
            get;
            set;
        }

        public double FixedXMax
        {
            get;
            set;
        }

        public double FixedYMin
        {
            get;
            set;
        }

        public double FixedYMax
        {
            get;
            set;
        }

        public double FixedZMin
        {
            get;
            set;
        }

        public double FixedZMax
        {
            get;
            set;
        }

        public bool ShowPoints
        {
            get;
            set;
        }

        public bool UseFixedXValues
        {
            get;
            set;
        }

        public bool UseFixedYValues
        {
            get;
            set;
        }

        public bool UseFixedZValues
        {
            get;
            set;
        }

        /// <summary>
        /// 0 selects automatic iso-lines, 1 a fixed count (FixedIsoLines) and 2 a fixed spacing
        /// (DistanceIsoLines); any other value leaves all three flags at 0.
        /// </summary>
        public int IsoLinesType
        {
            get;
            set;
        }

        public int FixedIsoLines
        {
            get;
            set;
        }

        public double DistanceIsoLines
        {
            get;
            set;
        }

        public bool UseLabelLines
        {
            get;
            set;
        }

        public int LabelLines
        {
            get;
            set;
        }

        public int DecimalsInLabels
        {
            get;
            set;
        }

        public int SpaceBetweenLabels
        {
            get;
            set;
        }

        /// <summary>
        /// Create a Matlab plot window to display the iso-level curves.
        /// </summary>
        public object[] CreatePlot(double[] x, double[] y, double[] z, int width, int height)
        {
            // The .Dispose() processing doesn't work when the API is accessed from a .PRO file.
            if (this.disposedValue)
                return null;

            // Blocks until the constructor's task has assigned _plotter; the task is null when
            // MATLAB is unsupported.
            _plotterCreationTask?.Wait();

            var contourPointsEnabled = ShowPoints ? 1 : 0;
            // Relative padding applied to data-derived x and y bounds so points do not sit on the
            // plot edge.
            var bw = 0.05;
            
            if ( ( x == null ) || ( x.Length == 0 ) ||
                 ( y == null ) || ( y.Length == 0 ) || 
                 ( z == null ) || ( z.Length == 0 ) )
            {
                // Calling the native matlab interface generates an exception, if the graph parameters are empty. Thus generate default parameters.                
                x = new double[] { 0, 1, 1 };
                y = new double[] { 0, 0, 1 };
                z = new double[] { 0, 0, 0 };

                // The substitute triangle exists only to keep the native call valid, so its points
                // are never drawn.
                contourPointsEnabled = 0;
            }

            double xMin, xMax;
            if (UseFixedXValues)
            {
                xMin = FixedXMin;
                xMax = FixedXMax;
            }
            else
            {
                // Dividing or multiplying by 1.05 depending on sign always moves the bound
                // outward: a minimum of -10 becomes -10.5, a minimum of 10 becomes about 9.52, and
                // a maximum of -10 becomes about -9.52; a zero bound stays zero.
                xMin = x.Min(); xMin = (xMin <= 0) ? xMin * (1 + bw) : (xMin / (1 + bw));
                xMax = x.Max(); xMax = (xMax >= 0) ? xMax * (1 + bw) : (xMax / (1 + bw));
            }

            double yMin, yMax;
            if (UseFixedYValues)
            {
                yMin = FixedYMin;
                yMax = FixedYMax;
            }
            else
            {
                yMin = y.Min(); yMin = (yMin <= 0) ? yMin * (1 + bw) : (yMin / (1 + bw));
                yMax = y.Max(); yMax = (yMax >= 0) ? yMax * (1 + bw) : (yMax / (1 + bw));
            }

            double zMin, zMax;
            if (UseFixedZValues)
            {
                zMin = FixedZMin;
                zMax = FixedZMax;
            }
            else
            {
                // Unlike x and y, the z range is not padded.
                zMin = z.Min();
                zMax = z.Max();
            }

            // Flat data such as the all-zero default triangle would give an empty z range, so it
            // is widened to 0.1; this also applies to equal fixed bounds and checks only exact
            // equality.
            if (zMin == zMax)
            {
                zMax = zMin + 0.1;
            }

            // Exactly one of these three flags is 1 for IsoLinesType 0, 1 or 2.
            int isoLinesAutomatic   = (IsoLinesType == 0) ? 1 : 0;
            int isoLinesFixed       = (IsoLinesType == 1) ? 1 : 0;
            int isoLinesDistance    = (IsoLinesType == 2) ? 1 : 0;
            // Inverted flag: UseLabelLines true sends 0.
            int useLabelLinesNaN    = UseLabelLines ? 0 : 1;

            // Assigns the property itself, so a null Colorbar stays replaced after this call.
            if (Colorbar == null) Colorbar = new double[0,0];

            //
            // To prevent memory issue, check the method eDriveContour() in MatlabPlotter.m
            //
            return _plotter?.eDriveContour(3, 
                ShowMatlabWindow ? 1 : 0, // see MatlabPlotter.m.eDriveContour($3)
                "linear", // see MatlabPlotter.m.eDriveContour($4)
                x, y, z,
                width, height,
                LabelXAxis, LabelYAxis, LabelZAxis,
                contourPointsEnabled,
                xMin, xMax, yMin, yMax, zMin, zMax,
                isoLinesAutomatic, isoLinesFixed, isoLinesDistance,
                FixedIsoLines, DistanceIsoLines, useLabelLinesNaN,
                LabelLines, DecimalsInLabels, SpaceBetweenLabels,
                Colorbar
                );
        }

        /// <summary>
        /// Create a Matlab plot window to difference of two contour plots.
        /// </summary>
        public object[] CreateDifferencePlot(double[] x1, double[] y1, double[] z1, 
                                             double[] x2, double[] y2, double[] z2,
                                             int width, int height)
        {
            // The .Dispose() processing doesn't work when the API is accessed from a .PRO file.
            if (this.disposedValue)
                return null;

            _plotterCreationTask?.Wait();

            var bw = 0.05;
            // The z bounds stay 0 unless fixed values are used; the plotter receives the
            // UseFixedZValues flag so it can tell which case applies.
            double xMin, xMax, yMin, yMax, zMin = 0, zMax = 0;

            // If any one of the six arrays is null or empty, both data sets are replaced, so the
            // two sides always match in shape.
            if ( (x1 == null) || (x1.Length == 0) || 
                 (y1 == null) || (y1.Length == 0) || 
                 (z1 == null) || (z1.Length == 0)  ||
                 (x2 == null) || (x2.Length == 0) ||
                 (y2 == null) || (y2.Length == 0) ||
                 (z2 == null) || (z2.Length == 0) )
            {
                // Calling the native matlab interface generates an exception, if the graph parameters are empty. Thus generate default parameters.                
                x1 = new double[] { 0, 1, 1 };
                y1 = new double[] { 0, 0, 1 };
                z1 = new double[] { 0, 0, 0 };

                x2 = new double[] { 0, 1, 1 };
                y2 = new double[] { 0, 0, 1 };
                z2 = new double[] { 0, 0, 0 };

            }

            if (UseFixedXValues)
            {
                xMin = FixedXMin;
                xMax = FixedXMax;
            }
            else
            {
                // Uses the overlap of the two ranges, the larger minimum and the smaller maximum,
                // then pads it: x1 over 0..10 and x2 over 2..12 give xMin 2/1.05 ≈ 1.905 and xMax
                // 10 × 1.05 = 10.5.
                xMin = Math.Max(x1.Min(), x2.Min()); xMin = (xMin <= 0) ? xMin * (1 + bw) : (xMin / (1 + bw));
                xMax = Math.Min(x1.Max(), x2.Max()); xMax = (xMax >= 0) ? xMax * (1 + bw) : (xMax / (1 + bw));
            }

            if (UseFixedYValues)
            {
                yMin = FixedYMin;
                yMax = FixedYMax;
            }
            else
            {
                yMin = Math.Max(y1.Min(), y2.Min()); yMin = (yMin <= 0) ? yMin * (1 + bw) : (yMin / (1 + bw));
                yMax = Math.Min(y1.Max(), y2.Max()); yMax = (yMax >= 0) ? yMax * (1 + bw) : (yMax / (1 + bw));
            }

            if (UseFixedZValues)
            {
                zMin = FixedZMin;
                zMax = FixedZMax;
            }

            int isoLinesAutomatic =     (IsoLinesType == 0) ? 1 : 0;
            int isoLinesFixed =         (IsoLinesType == 1) ? 1 : 0;
            int isoLinesDistance =      (IsoLinesType == 2) ? 1 : 0;
            int useLabelLinesNaN =      UseLabelLines       ? 0 : 1;

            if (Colorbar == null) Colorbar = new double[0,0];


            // Unlike eDriveContour, this call takes no contour-points flag and sends a fixed-z
            // flag ahead of zMin and zMax.
            return _plotter?.eDriveContourDiff(3, ShowMatlabWindow ? 1 : 0,
                "linear",
                x1, y1, z1, x2, y2, z2,
                width, height,
                LabelXAxis, LabelYAxis, LabelZAxis,
                xMin, xMax, yMin, yMax, UseFixedZValues ? 1 : 0, zMin, zMax,
                isoLinesAutomatic, isoLinesFixed, isoLinesDistance,
                FixedIsoLines, DistanceIsoLines, useLabelLinesNaN,
                LabelLines, DecimalsInLabels, SpaceBetweenLabels,
                Colorbar
                );
        }


        #region IDisposable Support
        /// <summary>
        /// Checked by both plot methods, which return null once it is set.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls
        private MatlabPlotter _plotter;
        private Task _plotterCreationTask;

        /// <summary>
        /// When disposing is false, only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_plotterCreationTask != null)
                    {
                        // Waiting first ensures the background task has finished, and possibly
                        // assigned _plotter, before the plotter is cleared; disposing a Task that
                        // has not completed throws.
                        _plotterCreationTask.Wait();
                        _plotterCreationTask.Dispose();
                    }
                    _plotterCreationTask = null;

                    _plotter = null;
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        void System.IDisposable.Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion


        /// <summary>
        /// Shared by all instances; set before any work starts, so later calls return at once even
        /// if the warm-up construction fails.
        /// </summary>
        private static bool _initialized = false;
        private object _lock = new object();
        /// <summary>
        /// Holds the warm-up plotter; the plot methods use the per-instance _plotter instead.
        /// </summary>
        private static MatlabPlotter _initplotter;

        public static void InitializeOnUI()
        {
            if (_initialized)
                return;
            _initialized = true;

            if (MatlabSupport.IsMATLABSupported)
            {
                /// Reduce the Startup Time of the Heatmap Computation
                try
                {
                    // The inner catch handles failures while building the plotter on the
                    // background thread; the outer catch only covers failure to start the task.
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            _initplotter = new MatlabPlotter();
                        }
                        catch (Exception ex)
                        {
                            DiagnosticsLogger.ReportException(ex);

                            DiagnosticsLogger.Assert(false, @"Delete the cache folder: %TEMP%\USER\mcrCacheX.X"); // tell the user how to recover
                        }
                    });
                }
                catch (Exception ex)
                {
                    DiagnosticsLogger.ReportException(ex);

                    // Unlike the other two recovery messages, this one puts the current user name
                    // into the folder path.
                    DiagnosticsLogger.Assert(false, @"Delete the cache folder: %TEMP%\" + Environment.UserName + @"\mcrCacheX.X"); // tell the user how to recover
                }
            }
        }
    }
}
