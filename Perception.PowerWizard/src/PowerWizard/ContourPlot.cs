/*
 * Keeps three index-aligned lists of X, Y and Z setpoint values and renders them to a contour
 * image through a MATLAB component on a background task. Adding or removing setpoints, or changing
 * the image size, updates shared state under m_LockObject and then signals an auto-reset wait
 * handle. The task wakes, copies every plot setting into the component, snapshots the lists and
 * calls CreatePlot, then stores the returned image bytes, early-return flag and default colour
 * bar. Listeners learn of a new image through the Image property-changed notification and read the
 * getter, which decodes the stored bytes. Without MATLAB support no component, handle or task is
 * created, so signalling does nothing.
 */
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.MATLAB;
using Perception.PowerWizard.Properties;
using Perception.SetpointData.Interfaces;
using Perception.UserVariables;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

namespace Perception.PowerWizard
{
    internal class ContourPlot : Core.Property.PropertyChanged
    {

        #region Protected Fields
        /// <summary>
        /// Auto-reset handle that wakes the render task. Several Set calls made before the task
        /// wakes collapse into a single wake-up, and each render uses whatever data is current at
        /// that moment.
        /// </summary>
        private readonly EventWaitHandle m_WaitForDataHandle;
        private MatlabContourPlot m_DeployedMatLabComponent;
        private Task MatlabRenderer;
        private readonly CancellationTokenSource m_tokenSource;
        private readonly CancellationToken m_CancelToken;
        /// <summary>
        /// Encoded image bytes returned by the MATLAB call, read as an N×1 array by the Image
        /// getter. A null value means there is no image.
        /// </summary>
        private byte[,] m_imageByteStream = null;
        /// <summary>
        /// Both flags are written by the render task and read by other threads, so every access
        /// goes through m_LockObject.
        /// </summary>
        private bool m_earlyReturn = false;
        private bool m_InvalidData = false;
        #endregion Protected Fields

        #region Public Fields
        public string XAxisLabel { get; set; } = Resources.IDS_CONTOURPLOT_XAXIS;
        public string YAxisLabel { get; set; } = Resources.IDS_CONTOURPLOT_YAXIS;
        public string ZAxisLabel { get; set; } = Resources.IDS_CONTOURPLOT_ZAXIS;
        public double FixedXMin { get; set; }
        public double FixedXMax { get; set; } = 1000;
        public double FixedYMin { get; set; }
        public double FixedYMax { get; set; } = 1000;
        public double FixedZMin { get; set; }
        public double FixedZMax { get; set; } = 100;
        public int FixedIsoLines { get; set; } = 50;
        public double DistanceIsoLines { get; set; } = 0.5;
        public int LabelLines { get; set; } = 1;
        public int DecimalsInLabels { get; set; } = 3;
        public int SpaceBetweenLabels { get; set; } = 144;
        public bool ShowPoints { get; set; } = false;
        public bool UseFixedXValues { get; set; } = false;
        public bool UseFixedYValues { get; set; } = false;
        public bool UseFixedZValues { get; set; } = false;
        public int IsoLinesType { get; set; }
        public bool UseLineLabels { get; set; } = false;
        /// <summary>
        /// Colour bar passed to the component on each render; DefaultColorbar below receives the
        /// one the component returns.
        /// </summary>
        public double[,] Colorbar { get; set; } = new double[0, 0];
        private double[,] _defaultColorbar = new double[0,0];
        public double[,] DefaultColorbar
        {
            get => _defaultColorbar;
            set
            {
                _defaultColorbar = value;
                NotifyPropertyChanged(nameof(DefaultColorbar));
            }
        }
        /// <summary>
        /// The getter decodes a fresh Image from the stored bytes on every read. The setter only
        /// raises the change notification, so assigning null is how the code tells listeners to
        /// read the getter again.
        /// </summary>
        public Image Image
        {
            get
            {
                byte[,] tempByteStream = null;
                // The byte array reference is taken under the lock, and decoding then runs outside
                // it so the render task is not held up.
                lock (m_LockObject)
                {
                    tempByteStream = m_imageByteStream;
                }

                // Returns null both before the first render and after ClearSetpoints.
                if (tempByteStream == null || tempByteStream.Length == 0)
                    return null;

                byte[,] tempImageByteStream = tempByteStream;
                int ByteStreamLength = tempByteStream.Length;
                byte[] streamTemp = new byte[ByteStreamLength];
                // Flattens column 0 of the two-dimensional array into the one-dimensional buffer
                // that MemoryStream needs.
                for (int i = 0; i < ByteStreamLength; i++)
                    streamTemp[i] = tempByteStream[i, 0];

                using (System.IO.MemoryStream s = new System.IO.MemoryStream(streamTemp, 0, streamTemp.Length))
                {
                    s.Write(streamTemp, 0, streamTemp.Length);
                    // Write leaves the position at the end of the stream, so it is rewound before
                    // decoding.
                    s.Position = 0;

                    Image retVal = Image.FromStream(s, true);

                    // Returns a clone because an Image decoded from a stream can depend on that
                    // stream, which is disposed when the using block ends.
                    return retVal?.Clone() as Image;
                }
            }
            private set
            {
                NotifyPropertyChanged(nameof(Image));
            }
        }
        private Size ImageSize { get; set; } = new Size(800, 600);
        /// <summary>
        /// Guards the setpoint lists, the image bytes and both flags, which are shared between
        /// callers and the render task.
        /// </summary>
        protected Object m_LockObject = new object();
        #endregion Public Fields

        #region Private Fields
        /// <summary>
        /// The three lists stay the same length and are matched by index: entry i of each list
        /// belongs to the same setpoint.
        /// </summary>
        private List<ISetpointSingleValue> m_lstXAxis = new List<ISetpointSingleValue>();
        private List<ISetpointSingleValue> m_lstYAxis = new List<ISetpointSingleValue>();
        private List<ISetpointSingleValue> m_lstZAxis = new List<ISetpointSingleValue>();
        /// <summary>
        /// Message of the last reported render exception, used so that a repeated identical failure
        /// is logged only once.
        /// </summary>
        private String m_strCreatePlotExceptionMessage = String.Empty;
        #endregion Private Fields

        #region Public Constructors
        /// <summary>
        /// Any exception during setup is swallowed, which leaves the instance without a renderer,
        /// in the same state as when MATLAB is unsupported.
        /// </summary>
        public ContourPlot()
        {
            try
            {
                if (MatlabSupport.IsMATLABSupported)
                {
                    m_DeployedMatLabComponent = new MatlabContourPlot()
                    {
                        LabelXAxis = XAxisLabel,
                        LabelYAxis = YAxisLabel,
                        LabelZAxis = ZAxisLabel
                    };

                    m_tokenSource = new CancellationTokenSource();
                    m_CancelToken = m_tokenSource.Token;
                    // A new GUID in the handle name keeps each instance's named system event
                    // unique.
                    m_WaitForDataHandle = new EventWaitHandle(false, EventResetMode.AutoReset, $"MatlabMapperDataWait_{Guid.NewGuid()}");
                    // Long-running loop: each wake-up of the handle produces exactly one call to
                    // UpdateEffMap.
                    MatlabRenderer = Task.Factory.StartNew(() =>
                    {
                        while (m_WaitForDataHandle.WaitOne())
                        {
                            // DisposeInternal cancels the token and then sets the handle, so this
                            // check sees the cancellation and the loop ends.
                            if (m_CancelToken.IsCancellationRequested)
                                break;

                            UpdateEffMap();
                        }
                    }, m_CancelToken);
                }
            }
            catch
            {

            }
        }

        protected override void DisposeInternal(bool disposing)
        {
            // The continuation is registered first, so that the component, task, handle and token
            // source are disposed only after the loop has finished.
            if (MatlabRenderer != null)
                MatlabRenderer.ContinueWith((Task t) =>
                {
                    DisposeExtensions.Dispose(m_DeployedMatLabComponent);
                    MatlabRenderer?.Dispose();
                    m_WaitForDataHandle?.Close();
                    m_tokenSource?.Dispose();
                });

            // Cancel must come before Set; otherwise the woken loop would render once more instead
            // of exiting.
            m_tokenSource?.Cancel();
            m_WaitForDataHandle?.Set();
            base.DisposeInternal(disposing);
        }

        #endregion Public Constructors

        #region Public Properties
        public bool MatlabInitialized { get => MatlabSupport.IsMATLABSupported; }
        /// <summary>
        /// X count equals the Y and Z counts, because StoreSetpoint and RemoveSetpoint always
        /// change all three lists together.
        /// </summary>
        public virtual int SetpointCount
        {
            get
            {
                lock (m_LockObject)
                {
                    return m_lstXAxis.Count;
                }
            }
        }


        public bool EarlyReturn
        {
            get
            {
                lock (m_LockObject)
                {
                    return m_earlyReturn;
                }
            }
        }

        public bool InvalidData
        {
            get
            {
                lock(m_LockObject)
                {
                    return m_InvalidData;
                }
            }
            private set
            {
                NotifyPropertyChanged(nameof(InvalidData));
            }
        }


        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Signals a re-render only when the size actually changes. ushort limits each dimension to
        /// the range 0 to 65535.
        /// </summary>
        public void SetImageSize(ushort width, ushort height)
        {
            if (ImageSize.Height == height && ImageSize.Width == width)
                return;

            ImageSize = new Size(width, height);
            m_WaitForDataHandle?.Set();
        }

        internal void AddSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            AddSetpoints(setpoints, m_lstXAxis, m_lstYAxis, m_lstZAxis);
        }

        internal void RemoveSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            RemoveSetpoints(setpoints, m_lstXAxis, m_lstYAxis, m_lstZAxis);
        }

        internal void RemoveAllSetpoints()
        {
            ClearSetpoints();
        }

        internal static void InitializeOnUI()
        {
            MatlabContourPlot.InitializeOnUI();
        }
        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Empties the data and drops the stored image bytes, so the Image getter returns null. It
        /// does not signal the render task.
        /// </summary>
        protected virtual void ClearSetpoints()
        {
            lock (m_LockObject)
            {
                m_lstXAxis.Clear();
                m_lstYAxis.Clear();
                m_lstZAxis.Clear();

                m_imageByteStream = null;
                m_InvalidData = false;
            }

            // Raises the Image notification so listeners read the now-empty image.
            this.Image = null;
        }

        protected static void StoreSetpoint(ISetpointSingleValue xValue, ISetpointSingleValue yValue,
            ISetpointSingleValue zValue, List<ISetpointSingleValue> xAxis, List<ISetpointSingleValue> yAxis, 
            List<ISetpointSingleValue> zAxis)
        {
            // A setpoint is stored only when all three values are present and not NaN. A partial
            // triple is skipped completely, which keeps the three lists aligned.
            if (xValue == null || double.IsNaN(xValue.Value) ||
                yValue == null || double.IsNaN(yValue.Value) ||
                zValue == null || double.IsNaN(zValue.Value))
                return;

            xAxis.Add(xValue);
            yAxis.Add(yValue);
            zAxis.Add(zValue);
        }

        protected static void RemoveSetpoint(ISetpointSingleValue xValue, ISetpointSingleValue yValue,
            ISetpointSingleValue zValue, List<ISetpointSingleValue> xAxis, List<ISetpointSingleValue> yAxis,
            List<ISetpointSingleValue> zAxis)
        {
            // Nothing is removed unless all three values are found. List.Remove deletes the first
            // equal entry from each list.
            if (!xAxis.Contains(xValue) ||
                !yAxis.Contains(yValue) ||
                !zAxis.Contains(zValue))
                return;

            xAxis.Remove(xValue);
            yAxis.Remove(yValue);
            zAxis.Remove(zValue);
        }

        /// <summary>
        /// Takes the lock once per setpoint rather than for the whole batch, so the render task can
        /// snapshot between items.
        /// </summary>
        protected void AddSetpoints(IReadOnlyList<ISetpoint> setpoints, List<ISetpointSingleValue> xAxis,
            List<ISetpointSingleValue> yAxis, List<ISetpointSingleValue> zAxis)
        {
            foreach (ISetpoint setpoint in setpoints)
            {
                ISetpointSingleValue xValue = setpoint[SetpointValueType.XValue];
                ISetpointSingleValue yValue = setpoint[SetpointValueType.YValue];
                ISetpointSingleValue zValue = setpoint[SetpointValueType.ZValue];

                lock (m_LockObject)
                {
                    StoreSetpoint(xValue, yValue, zValue, xAxis, yAxis, zAxis);
                }
            }

            // Signals once after the whole batch, so a batch of setpoints leads to one render, not
            // one per item.
            m_WaitForDataHandle?.Set();
        }

        protected void RemoveSetpoints(IReadOnlyList<ISetpoint> setpoints, List<ISetpointSingleValue> xAxis,
            List<ISetpointSingleValue> yAxis, List<ISetpointSingleValue> zAxis)
        {
            foreach (ISetpoint setpoint in setpoints)
            {
                ISetpointSingleValue xValue = setpoint[SetpointValueType.XValue];
                ISetpointSingleValue yValue = setpoint[SetpointValueType.YValue];
                ISetpointSingleValue zValue = setpoint[SetpointValueType.ZValue];

                lock (m_LockObject)
                {
                    RemoveSetpoint(xValue, yValue, zValue, xAxis, yAxis, zAxis);
                }
            }

            m_WaitForDataHandle?.Set();
        }

        #endregion Protected Methods

        #region Private Methods
        /// <summary>
        /// Runs only on the render task.
        /// </summary>
        private void UpdateEffMap()
        {
            try
            {
                if (MatlabInitialized)
                {

                    // Settings are copied on every render, so property changes take effect at the
                    // next signal; setting a property alone does not trigger a render.
                    m_DeployedMatLabComponent.LabelXAxis = XAxisLabel;
                    m_DeployedMatLabComponent.LabelYAxis = YAxisLabel;
                    m_DeployedMatLabComponent.LabelZAxis = ZAxisLabel;

                    m_DeployedMatLabComponent.UseFixedXValues = UseFixedXValues;
                    m_DeployedMatLabComponent.UseFixedYValues = UseFixedYValues;
                    m_DeployedMatLabComponent.UseFixedZValues = UseFixedZValues;
                    m_DeployedMatLabComponent.FixedXMin = FixedXMin;
                    m_DeployedMatLabComponent.FixedXMax = FixedXMax;
                    m_DeployedMatLabComponent.FixedYMin = FixedYMin;
                    m_DeployedMatLabComponent.FixedYMax = FixedYMax;
                    m_DeployedMatLabComponent.FixedZMin = FixedZMin;
                    m_DeployedMatLabComponent.FixedZMax = FixedZMax;

                    m_DeployedMatLabComponent.ShowPoints = ShowPoints;

                    m_DeployedMatLabComponent.FixedIsoLines = FixedIsoLines;
                    m_DeployedMatLabComponent.DistanceIsoLines = DistanceIsoLines;
                    m_DeployedMatLabComponent.IsoLinesType = IsoLinesType;
                    m_DeployedMatLabComponent.UseLabelLines = UseLineLabels;
                    m_DeployedMatLabComponent.LabelLines = LabelLines;
                    m_DeployedMatLabComponent.DecimalsInLabels = DecimalsInLabels;
                    m_DeployedMatLabComponent.SpaceBetweenLabels = SpaceBetweenLabels;

                    m_DeployedMatLabComponent.Colorbar = Colorbar;


                    double[] xValues;
                    double[] yValues;
                    double[] zValues;

                    // The lists are copied under the lock, and the slow MATLAB call runs after the
                    // lock is released.
                    lock (m_LockObject)
                    {
                        xValues = GetValuesArray(m_lstXAxis);
                        yValues = GetValuesArray(m_lstYAxis);
                        zValues = GetValuesArray(m_lstZAxis);
                    }

                    // The result holds the encoded image bytes at index 0, a 1×1 early-return flag
                    // at 1 and the default colour bar at 2. A null result keeps the previous
                    // image.
                    object[] inArray = CreatePlot(m_DeployedMatLabComponent, xValues, yValues, zValues, ImageSize);

                    if (inArray != null)
                    {
                        lock (m_LockObject)
                        {
                            m_imageByteStream = (byte[,])inArray[0];
                            // Any non-zero value in the flag matrix, for example 1.0, sets
                            // EarlyReturn to true.
                            m_earlyReturn = ((double[,])inArray[1])[0, 0] != 0;
                            DefaultColorbar = (double[,])inArray[2];
                            m_InvalidData = false;
                        }
                    }

                    // Raises the InvalidData notification and clears the stored message, so the
                    // next failure is reported again even if it repeats an earlier one.
                    InvalidData = false;
                    m_strCreatePlotExceptionMessage = String.Empty;
                    this.Image = null;
                }
                else 
                    DiagnosticsLogger.Assert(false, "Perception.MATLAB: Matlab not initialized");
            }
            catch (Exception exc)
            {
                // Only show exceptions if there are at least 3 points
                if (m_lstXAxis.Count >= 3)
                {
                    // Failures are marked and reported only when there are at least three X
                    // points. With fewer points the error stays silent, but the fallback blank
                    // plot below is still drawn.
                    lock (m_LockObject)
                    {
                        m_InvalidData = true;
                    }
                    InvalidData = true;
                    // The same message is logged only once, so a failure that repeats on every
                    // render does not flood the log.
                    if (m_strCreatePlotExceptionMessage != exc.Message)
                    {
                        DiagnosticsLogger.Assert(false, "Perception.MATLAB: Error creating contour plot");
                        DiagnosticsLogger.ReportException(exc);
                    }
                    m_strCreatePlotExceptionMessage = exc.Message;
                }

                try
                {
                    // Renders with null data so the view shows an empty plot instead of the
                    // previous image.
                    object[] inArray = m_DeployedMatLabComponent.CreatePlot(null, null, null, ImageSize.Width, ImageSize.Height);
                    if (inArray != null)
                    {
                        lock (m_LockObject)
                        {
                            m_imageByteStream = (byte[,])inArray[0];
                        }
                    }
                    this.Image = null;
                }
                catch (Exception nestedException)
                {
                    Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(nestedException);
                }
            }
        }

        /// <summary>
        /// Virtual hook used by UpdateEffMap. Returns null when no component exists;
        /// DifferentialPlot overrides it to draw a difference plot.
        /// </summary>
        internal virtual object[] CreatePlot(MatlabContourPlot matlabContourPlot, double[] xAxis, double[] yAxis, double[] zAxis, System.Drawing.Size size)
        {
            return matlabContourPlot?.CreatePlot(xAxis, yAxis, zAxis, size.Width, size.Height);
        }

        /// <summary>
        /// Copies the values in list order. A null list gives an empty array.
        /// </summary>
        protected double[] GetValuesArray(List<ISetpointSingleValue> setpointSingleValues)
        {
            List<double> lstSetpoints = new List<double>();

            if (setpointSingleValues != null)
            {
                foreach (ISetpointSingleValue value in setpointSingleValues)
                {
                    lstSetpoints.Add(value.Value);
                }
            }

            return lstSetpoints.ToArray();
        }
        #endregion Private Methods

    }

}
