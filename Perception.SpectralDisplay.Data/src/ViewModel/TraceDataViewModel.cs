/*
 * Abstract view model that turns one trace's spectral frame into a frozen WPF point collection for
 * plotting and produces the two cursor readouts for that trace. UpdateFrame copies the frame's bin
 * values into _spectralData and caches its minimum frequency and line spacing.
 * ConvertSpectralDataToDataPoints then builds points on a worker task from that array and cache,
 * falling back to the live frame only when the cache is empty, and ApplyData, on the UI thread,
 * wraps the points into the bound Data collection. Changes on the trace and on the cursor
 * interactor are relayed as property notifications, and cursor invalidation recomputes both
 * readouts by interpolating _spectralData. Subclasses supply Frame and DisplayName and may add
 * work through GetDataVirtual.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;


using Perception.Core.Conversion;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.FFT;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot;

namespace Perception.SpectralDisplay.Data.ViewModel
{
    /// <summary>
    /// Base class for a trace within the spectral display layout.
    /// </summary>
    /// <remarks>Concrete inheritence types will differ between Spectrogram and Line Plot tracetypes.</remarks>
    internal abstract class TraceDataViewModel : PropertyChanged, ISpectralDisplayTraceDataViewModel
    {
        #region Fields

        protected readonly ISpectralDisplayLayout _displayLayout;
        private readonly ISpectralDisplayTrace _trace;
        protected readonly ISpectralDisplaySpectralSetup _spectralSetup;
        protected readonly ISpectralDisplaySetup _displaySetup;

        private bool _isVisible;
        private bool _isActive;

        private ICursorValueViewModel _cursor1Value;
        private ICursorValueViewModel _cursor2Value;

        protected readonly ISplitCursorsInteractor _cursors;
        protected readonly ILinePlotViewModel _linePlot;

        protected object _dataLock = new object();

        // Cached frame information to avoid accessing potentially released Core Frame
        private double _cachedMinimumFrequency = double.NaN;
        /// <summary>
        /// Both cached values start as NaN, which UpdateFrame and ConvertSpectralDataToDataPoints
        /// read as not yet known; they are only ever written together, and only when both frame
        /// values are non-NaN.
        /// </summary>
        private double _cachedLineSpacing = double.NaN;

        /// <summary>
        /// Latest copy of the frame's bin values, read by GetValueAtFrequency and the point
        /// conversion. SpectralDataAvailable is true as soon as this is non-null, even when the
        /// array is empty.
        /// </summary>
        private double[] _spectralData;
        /// <summary>
        /// Points produced on the worker task, held until ApplyData wraps them; reset to null
        /// whenever a conversion cannot run or throws.
        /// </summary>
        private IEnumerable<Point> _data;

        private PointCollection _boundCollection;

        #endregion

        #region Properties

        /// <summary>
        /// The raw frame.  Not guaranteed to be active, because in the specturm view it may
        /// not be rendered or in the spectrogram case it may be calculated on the fly as a moving average.
        /// </summary>
        public abstract IFFTFrame Frame { get; }

        /// <summary>
        /// Name to display on the trace in plot.
        /// </summary>
        public abstract string DisplayName { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// IsActive is seeded from trace.IsActive only when a cursor interactor is supplied;
        /// otherwise it keeps its default of false.
        /// </summary>
        protected TraceDataViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, ILinePlotViewModel linePlot, ISpectralDisplayTrace trace, ISplitCursorsInteractor cursors)
        {
            _displayLayout = displayLayout;
            _displaySetup = displaySetup;
            _spectralSetup = spectralSetup;
            _trace = trace;
            _cursors = cursors;
            _linePlot = linePlot;

            _trace.HookPropertyChanged(OnTraceChanged);

            if (_cursors != null)
            {
                _cursors.HookPropertyChanged(OnCursorsChanged);
                IsActive = trace != null && trace.IsActive;
            }
        }

        #endregion

        #region Disposing

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _trace.UnhookPropertyChanged(OnTraceChanged);
                _cursors.UnhookPropertyChanged(OnCursorsChanged);

                // Cursor value view models are created lazily by UpdateAnnotation and owned by
                // this object, so they are disposed and cleared together with it.
                _cursor1Value?.Dispose();
                _cursor2Value?.Dispose();
                _cursor1Value = _cursor2Value = null;
            }

            base.DisposeInternal(disposing);
        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Maps trace property names to this view model's dependent properties: a Name change
        /// raises DisplayName, a PrimaryColor change raises Color, and a PoolEntry change also
        /// recomputes the cursor readouts before Tooltip is refreshed.
        /// </summary>
        protected virtual void OnTraceChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Name):
                    NotifyPropertyChanged(nameof(DisplayName));
                    break;

                case nameof(Enabled):
                    NotifyPropertyChanged(nameof(Enabled), nameof(Tooltip));
                    break;

                case nameof(PoolEntry):
                    NotifyPropertyChanged(nameof(PoolEntry));
                    UpdateAnnotation();
                    NotifyPropertyChanged(nameof(Tooltip));
                    break;

                case nameof(ISpectralDisplayTrace.PrimaryColor):
                    NotifyPropertyChanged(nameof(Color));
                    break;

                case nameof(Units):
                    NotifyPropertyChanged(nameof(Units));
                    break;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs on a thread-pool task; assigning SpectrumType to the frame is what starts any
        /// recalculation, and the result is false only when there is no frame.
        /// </summary>
        public Task<bool> UpdateSpectrumType()
        {
            // this will trigger a background recalculation if needed
            return Task<bool>.Factory.StartNew(() =>
            {
                if (Frame == null)
                    return false;

                Frame.SpectrumType = _spectralSetup.SpectrumType;

                return true;
            });
        }

        public Task<bool> UpdateScale()
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                if (Frame == null)
                    return false;

                // When the frame already uses the configured Y style, only the axis auto-scaling
                // is refreshed; otherwise the new style is assigned to the frame and the axes are
                // not re-scaled in this call.
                if (Frame.YAxisStyle == _displaySetup.YScale.Style)
                {
                    _linePlot.UpdateAutoScaleYAxis(Frame);
                    _linePlot.UpdateAutoScaleXAxis(Frame);
                }
                else
                {
                    Frame.YAxisStyle = _displaySetup.YScale.Style;
                }

                // Cursor readouts are recomputed in both branches, still on the worker task.
                UpdateAnnotation();

                return true;
            });
        }

        public void ClearCache()
        {
            Trace.ClearCache();
        }

        #endregion

        #region Properties

        public ISpectralDisplayTrace Trace => _trace;
        public bool Enabled => _trace.Enabled;
        public string Name => _trace.Name;
        public string PoolEntry => _trace.PoolEntry;
        public Color Color => _trace.PrimaryColor;
        public string Units => _trace.Units;
        bool ISpectralDisplayTraceDataViewModel.SpectralDataAvailable => _spectralData != null;

        public PointCollection Data
        {
            get
            {
                var curr = _boundCollection;
                if (curr != null)
                {
                    // Every read of Data adds the current point count to a global statistic, so
                    // the figure grows per read by the renderer, not once per update.
                    RWTStatistics.NrLiveDataPointsWrittenToGDI += curr.Count;
                }
                return curr;
            }
            set
            {
                // Assigning the same instance again returns early, so no change notification is
                // raised.
                if (ReferenceEquals(_boundCollection, value))
                    return;

                _boundCollection = value;
                //Note: caller must ensure this is immutable
                _boundCollection?.Freeze();

                NotifyPropertyChanged(nameof(Data));
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible == value)
                    return;

                _isVisible = value;
                NotifyPropertyChanged(nameof(IsVisible));
            }
        }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive == value)
                    return;

                _isActive = value;
                NotifyPropertyChanged(nameof(IsActive));
            }
        }

        public ICursorValueViewModel Cursor1Value
        {
            get => _cursor1Value;
            set
            {
                if (ReferenceEquals(_cursor1Value, value))
                    return;
                _cursor1Value = value;
                NotifyPropertyChanged(nameof(Cursor1Value));
            }
        }

        public ICursorValueViewModel Cursor2Value
        {
            get => _cursor2Value;
            set
            {
                if (ReferenceEquals(_cursor2Value, value))
                    return;
                _cursor2Value = value;
                NotifyPropertyChanged(nameof(Cursor2Value));
            }
        }

        /// <summary>
        /// Disabled traces show a fixed message in place of the pool entry.
        /// </summary>
        public string Tooltip => (_trace.Enabled ? PoolEntry : "Dual rate traces are not supported");

        #endregion

        #region Core Interaction

        public bool CreateSubscription()
        {
            return _trace.CreateSubscription();
        }

        public void CancelSubscription(bool removeCurrentFrame)
        {
            _trace.CancelSubscription(removeCurrentFrame);
        }

        /// <summary>
        /// Clear any live trace datasets held by this trace data viewmodel.
        /// </summary>
        public void DisposeLiveTrace()
        {
            _trace.DisposeLiveTrace();
        }

        #endregion

        /// <summary>
        /// Update the current spectral data and notify with Frame
        /// </summary>
        protected void UpdateFrame()
        {
            // GetData never returns null, so after this call _spectralData is an array, possibly
            // empty.
            _spectralData = GetData();

            // Cache frame properties when they're valid to avoid accessing disposed frames later
            var frame = Frame;
            if (frame != null)
            {
                var minFreq = frame.MinimumFrequency;
                var lineSpacing = frame.LineSpacing;
                // Only a valid pair overwrites the cache, so a frame that reports NaN leaves the
                // previous frame's values in place.
                if (!double.IsNaN(minFreq) && !double.IsNaN(lineSpacing))
                {
                    _cachedMinimumFrequency = minFreq;
                    _cachedLineSpacing = lineSpacing;
                }
            }

            // Frame is notified even when the cached values were left unchanged.
            NotifyPropertyChanged(nameof(Frame));
        }

        /// <summary>
        /// Called by GetData after the frame's data is read and before it is returned; the base
        /// version does nothing.
        /// </summary>
        protected virtual void GetDataVirtual() { }

        /// <summary>
        /// Update the spectral data to match the new time range
        /// </summary>
        public virtual Task<bool> GetDataAsync(double startTime, double endTime)
        {
            // The task result is whatever the trace reports for loading the new range; this method
            // does not refresh _spectralData or the cached frequency values itself.
            return Task<bool>.Factory.StartNew(() => _trace.GetNewFrameData(startTime, endTime));
        }

        /// <summary>
        /// Runs on a worker task and writes only _data; ApplyData must follow on the UI thread to
        /// publish it. The result is false when there is no line plot, no valid frequency pair, no
        /// bin data, or when the conversion yields nothing or throws.
        /// </summary>
        public Task<bool> ConvertSpectralDataToDataPoints()
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                if (_linePlot == null) 
                { 
                    _data = null; 
                    return false;
                }

                // Use cached lineSpacing/minimumFrequency instead of accessing potentially disposed Frame
                // The Frame can be disposed by background operations while we're executing
                var lineSpacing = _cachedLineSpacing;
                var minimumFrequency = _cachedMinimumFrequency;

                // If cache is invalid, try to get fresh values from current frame
                if (double.IsNaN(lineSpacing) || double.IsNaN(minimumFrequency))
                {
                    var currentFrame = Frame;
                    if (currentFrame != null)
                    {
                        var freshMinFreq = currentFrame.MinimumFrequency;
                        var freshLineSpacing = currentFrame.LineSpacing;
                        if (!double.IsNaN(freshMinFreq) && !double.IsNaN(freshLineSpacing))
                        {
                            minimumFrequency = freshMinFreq;
                            lineSpacing = freshLineSpacing;
                            _cachedMinimumFrequency = minimumFrequency;
                            _cachedLineSpacing = lineSpacing;
                        }
                    }
                }

                if (double.IsNaN(lineSpacing) || double.IsNaN(minimumFrequency)) 
                { 
                    _data = null; 
                    return false;
                }

                // An empty array left by an earlier UpdateFrame is treated like a missing one, so
                // the frame is read again here.
                if (_spectralData == null || _spectralData.Length == 0)
                {
                    _spectralData = GetData();
                    if (_spectralData == null || _spectralData.Length == 0)
                    {
                        _data = null;
                        return false;
                    }
                }

                try
                {
                    _data = _linePlot.SpectralDataToDataPoints(_spectralData, minimumFrequency, lineSpacing);
                    
                    // Count() enumerates the result inside the try block; an empty result returns
                    // false but leaves the empty sequence in _data, and ApplyData then clears
                    // Data.
                    if (_data == null || _data.Count() == 0)
                    {
                        return false;
                    }
                    
                    return true;
                }
                catch
                {
                    // Any exception from the conversion is swallowed and reported as false, with
                    // no points kept.
                    _data = null;
                    return false;
                }
            });
        }

        // This should only run on UI thread or with dispatcher invoke
        public void ApplyData()
        {
            // Missing or empty points clear the binding rather than leaving stale data on the
            // plot.
            if (_data == null || _data.Count() == 0)
            {
                Data = null;
                return;
            }

            try
            {
                // A new collection is built and frozen before assignment, so the Data setter's own
                // Freeze call meets an already frozen object and the view can read it from another
                // thread.
                var tmp = new PointCollection(_data);
                tmp.Freeze();
                Data = tmp;
            }
            catch
            {
                Data = null;
            }
        }

        private double[] GetData()
        {
            var frame = Frame;
            // Returns an empty array instead of null when there is no frame, no bins or no data.
            if (frame == null || frame.BinCount <= 0)
                return new double[] { };

            double[] data = frame.Data;

            GetDataVirtual();

            return data ?? new double[] { };
        }

        private void OnCursorsChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only invalidation of the cursor data is handled; other interactor changes are
                // ignored.
                case nameof(ISplitCursorsInteractor.CursorDataInvalidated):
                    UpdateAnnotation();
                    break;
            }
        }

        /// <summary>
        /// Update cursor values
        /// </summary>
        protected void UpdateAnnotation()
        {
            // Without a cursor interactor no cursor value view models are ever created.
            if(_cursors == null)
                return;

            double freq1, freq2;
            Color color1, color2;

            _cursors.GetVerticalProps(out freq1, out color1, out freq2, out color2);

            var value1 = GetValueAtFrequency(freq1);
            var value2 = GetValueAtFrequency(freq2);

            // Units is passed to the formatter and also appended as a suffix, and a NaN from
            // GetValueAtFrequency still goes through this formatting.
            var v1 = FloatingPoint.ConvertDoubleToString(value1, 4, Units) + Units;
            var v2 = FloatingPoint.ConvertDoubleToString(value2, 4, Units) + Units;

            // Cursor value view models are created on first use and then reused; later calls only
            // update their colour and text.
            if (Cursor1Value == null)
                Cursor1Value = new TraceCursorValueViewModel();
            if (Cursor2Value == null)
                Cursor2Value = new TraceCursorValueViewModel();

            Cursor1Value.Color = color1;
            Cursor2Value.Color = color2;
            Cursor1Value.Value = v1;
            Cursor2Value.Value = v2;
        }

        /// <summary>
        /// Get the value at a given frequency based on the cache.
        /// </summary>
        public double GetValueAtFrequency(double freq)
        {
            var frame = Frame;
            var data = _spectralData;
            if (data == null || frame == null || data.Length == 0 || frame == null)
                return double.NaN;

            double offset;
            // The frame maps the frequency to a bin index plus a fractional offset toward the next
            // bin; the log flag follows the display's X-axis style.
            var binIndex = frame.GetBinIndexAtFrequency(freq, out offset, _displaySetup.XScale.Style == SpectralDisplayXAxisStyle.Log);

            // The last bin is excluded because interpolation reads binIndex + 1, so an index equal
            // to Length - 1 also gives NaN.
            if (binIndex < 0 || binIndex >= _spectralData.Length - 1)
                return double.NaN;

            // Linear interpolation between adjacent bins: with data[3] = 10, data[4] = 20 and
            // offset 0.25 the result is 10 + (20 - 10) * 0.25 = 12.5.
            return offset == 0 ? data[binIndex] : data[binIndex] + ((data[binIndex + 1] - data[binIndex]) * offset);
        }
    }
}
