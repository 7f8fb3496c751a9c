/*
 * Holds the spectral analysis settings (spectrum type, FFT window, averaging and restrictions) and
 * derives the linked frequency attributes from the injected layout's sample rate and frame size.
 * The layout's frame size drives those attributes: the Resolution and NumberOfLines setters only
 * write FrameSize, and OnLayoutChanged recomputes span, resolution, line count and frame time when
 * the layout raises its notifications. Averaging changes are sent to every SpectralPageDataModel
 * in the layout's Pages, which resets averages and clears caches. The allowed resolutions are
 * built lazily from the sample rate and cleared when they no longer match, under a lock. The
 * layout itself is not serialized, so it must be injected after deserialization.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.FFT;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data.ViewModel;
using Perception.Components;
using Perception.Core;
using Perception.Core.Extensions;

namespace Perception.SpectralDisplay.Data.Model
{

    /// <summary>
    /// An immutable snapshot of the four linked values; the setup model replaces it as a whole and
    /// never changes one field on its own.
    /// </summary>
    public struct LinkedFrequencyAttributtes
    {
        public readonly double FrequencySpan;
        public readonly double Resolution;
        public readonly int NumberOfLines;
        public readonly double FrameTime;

        public LinkedFrequencyAttributtes(double frequencySpan, double resolution, int numberoflines, double frameTime)
        {
            FrequencySpan = frequencySpan;
            Resolution = resolution;
            NumberOfLines = numberoflines;
            FrameTime = frameTime;
        }
    }

    public class SpectralSetupDataModel : PropertyChanged, ISpectralDisplaySpectralSetup, INotifyPropertyChanged, ISerializable
    {
        private ObservableCollection<double> _allowedResolutions;
        /// <summary>
        /// Every value starts as NaN except the line count, which is 2048; the deserialization
        /// constructor uses the same defaults for missing keys.
        /// </summary>
        private LinkedFrequencyAttributtes _linkedFrequencyAttributtes = new LinkedFrequencyAttributtes(double.NaN, double.NaN, 2048, double.NaN);

        private SpectrumType m_SpectrumType;
        private FFTWindow m_WindowType = FFTWindow.Hanning;
        private bool m_AveragingEnabled = false;
        private AverageMethod m_Averaging = AverageMethod.AverageNone;
        private double m_dAveraging_StartTime = double.NaN;
        private double m_dAveraging_EndTime = double.NaN;
        private double m_dAveraging_Overlap = 0.0;
        /// <summary>
        /// Default number of frames averaged; the AverageFrameCount setter never lets it fall below
        /// 1.
        /// </summary>
        private int m_lAverageFrameCount = 10;
        private RestrictionsType _restrictionsType;

        /// <summary>
        /// Indexed in step with SpectralConstants.AllowedFrameSizes: UpdateLinkedAttributes and the
        /// NumberOfLines setter use the same index in both lists.
        /// </summary>
        private readonly List<int> _allowedNumberOfLines = new List<int> { 256, 512, 1024, 2048, 4096, 8192, 16384, 32768, 65536, 131072, 262144, 524288 };

        #region serialization constants
        /// <summary>
        /// Several of these keys also serve as property-change names, for example c_SpectrumType
        /// and c_Averaging_StartTime, so renaming one changes both the stored data and the
        /// notification.
        /// </summary>
        private const string c_SpectrumType = "SpectrumType";
        private const string c_WindowType = "WindowType";
        private const string c_frequencySpan = "FrequencySpan";
        private const string c_resolution = "Resolution";
        private const string c_numberOfLines = "NumberOfLines";
        private const string c_frameTime = "FrameTime";
        private const string c_AveragingEnabled = "AveragingEnabled";
        private const string c_Averaging = "Averaging";
        private const string c_Averaging_StartTime = "Averaging_StartTime";
        private const string c_Averaging_EndTime = "Averaging_EndTime";
        private const string c_Averaging_Overlap = "Averaging_Overlap";
        private const string c_AverageFrameCount = "AverageFrameCount";
        private const string c_Restrictions = "Restrictions";
        #endregion

        #region Constructors

        public SpectralSetupDataModel()
        {
            _allowedResolutions = new ObservableCollection<double>();
        }
        #endregion

        #region Destructor
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Unhooking from the layout first stops OnLayoutChanged from running against the
                // list that is released next.
                UnhookPropertyChanged(_displayLayout, OnLayoutChanged);
                _allowedResolutions.Dispose();
                _allowedResolutions = null;
            }
            base.DisposeInternal(disposing);
        }
        #endregion

        #region Deserialization Ctor & ISerializable

        /// <summary>
        /// Field initializers run before this body, so each field that is passed as a fallback
        /// still holds its declared default, for example Hanning for the window or 10 for the frame
        /// count.
        /// </summary>
        protected SpectralSetupDataModel(SerializationInfo info, StreamingContext context)
        {
            _allowedResolutions = new ObservableCollection<double>();
            var frequencySpan = SerializationHelper.GetValue(info, c_frequencySpan, double.NaN);
            var resolution = SerializationHelper.GetValue(info, c_resolution, double.NaN);
            var numberoflines = SerializationHelper.GetValue(info, c_numberOfLines, 2048);
            var frameTime = SerializationHelper.GetValue(info, c_frameTime, double.NaN);

            _linkedFrequencyAttributtes = new LinkedFrequencyAttributtes(frequencySpan, resolution, numberoflines, frameTime);
            // Enums are stored as ints, matching the casts in GetObjectData.
            m_SpectrumType = (SpectrumType)SerializationHelper.GetValue(info, c_SpectrumType, (int)m_SpectrumType);
            m_WindowType = (FFTWindow)SerializationHelper.GetValue(info, c_WindowType, (int)m_WindowType);
            m_AveragingEnabled = SerializationHelper.GetValue(info, c_AveragingEnabled, m_AveragingEnabled);
            m_Averaging = (AverageMethod)SerializationHelper.GetValue(info, c_Averaging, (int)m_Averaging);
            m_dAveraging_StartTime = SerializationHelper.GetValue(info, c_Averaging_StartTime, m_dAveraging_StartTime);
            m_dAveraging_EndTime = SerializationHelper.GetValue(info, c_Averaging_EndTime, m_dAveraging_EndTime);
            m_dAveraging_Overlap = SerializationHelper.GetValue(info, c_Averaging_Overlap, m_dAveraging_Overlap);
            m_lAverageFrameCount = SerializationHelper.GetValue(info, c_AverageFrameCount, m_lAverageFrameCount);
            _restrictionsType = SerializationHelper.GetValue(info, c_Restrictions, _restrictionsType);
        }
        #endregion

        #region Serialization

        void System.Runtime.Serialization.ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The linked attributes are written as four separate values and rebuilt into one
            // struct on read.
            info.AddValue(c_frequencySpan, _linkedFrequencyAttributtes.FrequencySpan);
            info.AddValue(c_resolution, _linkedFrequencyAttributtes.Resolution);
            info.AddValue(c_numberOfLines, _linkedFrequencyAttributtes.NumberOfLines);
            info.AddValue(c_frameTime, _linkedFrequencyAttributtes.FrameTime);

            info.AddValue(c_SpectrumType, (int)m_SpectrumType);
            info.AddValue(c_WindowType, (int)m_WindowType);


            info.AddValue(c_AveragingEnabled, m_AveragingEnabled);
            info.AddValue(c_Averaging, (int)m_Averaging);
            info.AddValue(c_Averaging_StartTime, m_dAveraging_StartTime);
            info.AddValue(c_Averaging_EndTime, m_dAveraging_EndTime);
            info.AddValue(c_Averaging_Overlap, m_dAveraging_Overlap);
            info.AddValue(c_AverageFrameCount, m_lAverageFrameCount);
            info.AddValue(c_Restrictions, _restrictionsType);
        }
        #endregion

        /// <summary>
        /// Keeps the linked attributes, allowed resolutions and averaging end time in line with the
        /// layout. Every path that recomputes looks up the layout's FrameSize in AllowedFrameSizes,
        /// so that FrameSize must be in the list: IndexOf returns -1 otherwise, and the indexer in
        /// UpdateLinkedAttributes throws.
        /// </summary>
        private void OnLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            int index = 0;
            switch (e.PropertyName)
            {
                case "LinkedDisplayObject":
                case "SampleRate":
                    lock (_ResolutionLock)
                    {
                        // The list is stale if it was built while the sample rate was NaN, or if
                        // the stored span is no longer half of the sample rate to within 1e-9,
                        // which means the sample rate has changed.
                        if (_allowedResolutions.Contains(double.NaN) ||
                            !AreDoublesEqual(_linkedFrequencyAttributtes.FrequencySpan, _displayLayout.SampleRate / 2))

                        {
                            // Emptying the list makes the next AllowedResolutions read, inside
                            // UpdateLinkedAttributes, rebuild it for the new sample rate.
                            for (int i = _allowedResolutions.Count - 1; i >= 0; i--)
                            {
                                _allowedResolutions.RemoveAt(i);
                            }
                        }
                    }
                    index = SpectralConstants.AllowedFrameSizes.IndexOf(_displayLayout.FrameSize);
                    UpdateLinkedAttributes(index, _displayLayout.SampleRate, _displayLayout.FrameSize);
                    SetAveragingEndTime();
                    // Raised after each recompute so that listeners re-read the linked values; the
                    // property itself carries no data.
                    NotifyPropertyChanged("FrequencyAttributtes");
                    break;
                // Resolutions depend only on the sample rate, so a frame-size change reuses the
                // list and only moves the index.
                case "FrameSize":
                    index = SpectralConstants.AllowedFrameSizes.IndexOf(_displayLayout.FrameSize);
                    UpdateLinkedAttributes(index, _displayLayout.SampleRate, _displayLayout.FrameSize);
                    SetAveragingEndTime();
                    NotifyPropertyChanged("FrequencyAttributtes");
                    break;
                case "ActiveTrace":
                    // These are raised first so that bindings read the start time again; its
                    // getter may take over the new active trace's start.
                    NotifyPropertyChanged(c_Averaging_StartTime);
                    NotifyPropertyChanged(c_Averaging_EndTime);
                    // The list is rebuilt here only if it was built before the sample rate was
                    // known.
                    if (_allowedResolutions.Contains(double.NaN))
                    {
                        for (int i = _allowedResolutions.Count - 1; i >= 0; i--)
                        {
                            _allowedResolutions.RemoveAt(i);
                        }
                        NotifyPropertyChanged("AllowedResolutions");
                        index = SpectralConstants.AllowedFrameSizes.IndexOf(_displayLayout.FrameSize);
                        UpdateLinkedAttributes(index, _displayLayout.SampleRate, _displayLayout.FrameSize);
                        SetAveragingEndTime();
                        NotifyPropertyChanged("FrequencyAttributtes");
                    }
                    break;
            }
        }

        public object FrequencyAttributtes
        {
            // Returns null; within this class it serves only as the name raised after the linked
            // values change.
            get { return null; }
        }

        #region Public Interface

        private ISpectralDisplayLayout _displayLayout;

        public void InjectDependencies(ISpectralDisplayLayout layout)
        {
            // Unhooking the previous layout first stops a replaced layout from still calling
            // OnLayoutChanged. The attributes are not recomputed here; they update on the next
            // layout notification.
            UnhookPropertyChanged(this._displayLayout, OnLayoutChanged);
            this._displayLayout = layout;
            HookPropertyChanged(this._displayLayout, OnLayoutChanged);
        }

        protected ISpectralDisplayLayout DisplayLayout
        {
            get { return _displayLayout; }
        }

        List<int> ISpectralDisplaySpectralSetup.AllowedNumberOfLines
        {
            get
            {
                // Returns the field itself rather than a copy.
                return _allowedNumberOfLines;
            }
        }
        /// <summary>
        /// Guards the lazy build in AllowedResolutions and the clearing in the LinkedDisplayObject
        /// and SampleRate cases.
        /// </summary>
        private readonly object _ResolutionLock = new object();

        public ObservableCollection<double> AllowedResolutions
        {
            get
            {
                lock (_ResolutionLock)
                {
                    // An empty list is rebuilt with one entry for each allowed frame size, in the
                    // same order, so an index into it matches AllowedFrameSizes. The layout must
                    // be set at this point.
                    if (_allowedResolutions.Count == 0)
                    {
                        //Have to round to the next power of 10. Note that they can sort of fool this limit by changing sample rate or frame size, but who cares
                        int roundnumber = double.IsNaN(_displayLayout.SampleRate) ?
                            2 : (int)Math.Max(2.0, Math.Ceiling(Math.Log10(1048576 / _displayLayout.SampleRate)));
                        foreach (int n in SpectralConstants.AllowedFrameSizes)
                        {
                            // The number of decimals is max(2, ceil(log10(1048576 / SampleRate))).
                            // At 1000 Hz that is ceil(3.02) = 4, so a frame of 1024 gives 0.9766.
                            // A NaN sample rate gives 2 decimals and NaN entries, which
                            // OnLayoutChanged detects later.
                            double res = Math.Round(_displayLayout.SampleRate / n, roundnumber, MidpointRounding.AwayFromZero);
                            _allowedResolutions.Add(res);
                        }
                    }
                }
                return _allowedResolutions;
            }
        }

        /// <summary>
        /// Builds a new snapshot from one index into both lists. For example, 1000 Hz and a frame
        /// of 1024 give a span of 500 and a frame time of 1.024 s, with the resolution and line
        /// count taken from position idx.
        /// </summary>
        private void UpdateLinkedAttributes(int idx, double samplerate, int framesize)
        {
            double resolution = AllowedResolutions[idx];
            int nlines = _allowedNumberOfLines[idx];
            double fspan = samplerate / 2.0;
            double time = framesize / samplerate;

            _linkedFrequencyAttributtes = new LinkedFrequencyAttributtes(fspan, resolution, nlines, time);

        }

        public double FrequencySpan
        {
            get { return _linkedFrequencyAttributtes.FrequencySpan; }
        }

        public double Resolution
        {
            get { return _linkedFrequencyAttributtes.Resolution; }
            set
            {
                if (_linkedFrequencyAttributtes.Resolution == value)
                {
                    return;
                }

                // The resolution is not stored here; it is turned into a frame size, and
                // Resolution changes only when OnLayoutChanged runs UpdateLinkedAttributes.
                int idx = AllowedResolutions.IndexOf(value);
                if (idx == -1)
                {
                    // Without an exact match, the smallest allowed resolution above the value is
                    // chosen. For example, with allowed values {1.0, 0.5, 0.25}, a request for 0.3
                    // becomes 0.5, and its index in the unsorted list picks the frame size.
                    List<double> sortedAllowedRes = new List<double>(AllowedResolutions);
                    sortedAllowedRes.Sort(); //No math, allowed res only need be strictly increasing
                    for (int i = 0; i < sortedAllowedRes.Count; i++)
                    {
                        if (sortedAllowedRes[i] > value)
                        {
                            value = sortedAllowedRes[i];
                            break;
                        }
                    }
                    idx = AllowedResolutions.IndexOf(value);
                    // A value above every allowed resolution finds no replacement and falls back
                    // to index 0.
                    if (idx < 0)
                    {
                        idx = 0;
                    }
                }
                _displayLayout.FrameSize = SpectralConstants.AllowedFrameSizes[idx];
            }
        }

        public int NumberOfLines
        {
            get { return _linkedFrequencyAttributtes.NumberOfLines; }
            set
            {
                if (_linkedFrequencyAttributtes.NumberOfLines == value)
                {
                    return;
                }

                int idx = _allowedNumberOfLines.IndexOf(value);
                // A line count that is not in the list is ignored, with no change and no
                // notification.
                if (idx < 0)
                {
                    return;
                }
                _displayLayout.FrameSize = SpectralConstants.AllowedFrameSizes[idx];
            }
        }

        public double FrameTime
        {
            get { return _linkedFrequencyAttributtes.FrameTime; }
        }

        public SpectrumType SpectrumType
        {
            get { return m_SpectrumType; }
            set
            {
                if (m_SpectrumType == value)
                {
                    return;
                }

                m_SpectrumType = value;
                // Accumulated averages are cleared only when averaging is on, because they no
                // longer match the new spectrum type.
                if (AveragingEnabled)
                {
                    ResetAverageAndClearCache();
                }
                NotifyPropertyChanged(c_SpectrumType);
            }
        }

        public FFTWindow WindowType
        {
            get { return m_WindowType; }
            set
            {
                if (m_WindowType == value)
                {
                    return;
                }

                m_WindowType = value;
                if (AveragingEnabled)
                {
                    ResetAverageAndClearCache();
                }
                NotifyPropertyChanged(c_WindowType);
            }
        }

        public bool AveragingEnabled
        {
            get { return m_AveragingEnabled; }
            set
            {
                if (m_AveragingEnabled == value)
                {
                    return;
                }
                m_AveragingEnabled = value;
                // Turning averaging on always selects RMS, whatever method was set before; the
                // Averaging setter then resets all pages and raises its own notification.
                Averaging = value ? AverageMethod.AverageRMS : AverageMethod.AverageNone;
                NotifyPropertyChanged(c_AveragingEnabled);
            }
        }

        public AverageMethod Averaging
        {
            get { return m_Averaging; }
            set
            {
                if (m_Averaging == value)
                {
                    return;
                }

                // SetAveraging stores the method and resets every page; AveragingEnabled is not
                // updated from here.
                SetAveraging(value);
                NotifyPropertyChanged(c_Averaging);
            }
        }

        public void UpdateAndResetAverageStartTime(double averageStartTime)
        {
            // The start time is snapped before it is stored; a reset is then forced when averaging
            // is active, and the end time is recomputed.
            m_dAveraging_StartTime = SnapFrameStartTime(averageStartTime);
            UpdateAveragingSetup(true);
            NotifyPropertyChanged(c_Averaging_StartTime);
        }

        /// <summary>
        /// Override point for aligning the start time; the base returns the value unchanged.
        /// </summary>
        protected virtual double SnapFrameStartTime(double averageStartTime)
        {
            return averageStartTime;
        }

        public double Averaging_StartTime
        {
            get
            {
                // While unset, the getter takes the active trace's start time and caches it in the
                // field, so a later change of trace does not move it until it is set again.
                if (_displayLayout != null && double.IsNaN(m_dAveraging_StartTime))
                {
                    var trace = _displayLayout.ActiveTrace;
                    if (trace != null)
                    {
                        m_dAveraging_StartTime = trace.SignalStartTime;
                    }
                }

                return m_dAveraging_StartTime;
            }
            set
            {
                m_dAveraging_StartTime = value;
                // The end time is recomputed without forcing a reset of the averages.
                UpdateAveragingSetup(false);
                NotifyPropertyChanged(c_Averaging_StartTime);
            }
        }

        public double Averaging_EndTime
        {
            get
            {
                if (double.IsNaN(m_dAveraging_EndTime))
                {
                    m_dAveraging_EndTime = CalculateAveragingEndTime();
                }

                return m_dAveraging_EndTime;
            }
            set
            {
                // NaN never equals NaN, so the first test keeps repeated NaN assignments from
                // raising a notification each time.
                if ((double.IsNaN(value) && double.IsNaN(m_dAveraging_EndTime)) || m_dAveraging_EndTime == value)
                {
                    return;
                }

                m_dAveraging_EndTime = value;
                NotifyPropertyChanged(c_Averaging_EndTime);
            }
        }

        public double Averaging_Overlap
        {
            get { return m_dAveraging_Overlap; }
            set
            {
                // Values of 1 or more are ignored: the stride of 1 - overlap used in
                // CalculateAveragingEndTime would be zero or negative.
                if (value >= 1.0)
                {
                    return;
                }
                if (value == m_dAveraging_Overlap)
                {
                    return;
                }

                // Averages are reset here, and SetAveragingOverlap resets them again through
                // UpdateAveragingSetup when averaging is active.
                ResetAverageAndClearCache();
                SetAveragingOverlap(value);
                NotifyPropertyChanged(c_Averaging_Overlap);
            }
        }

        public int AverageFrameCount
        {
            get { return m_lAverageFrameCount; }
            set
            {
                // The count is clamped first, so 0 or a negative value becomes 1 and only then is
                // compared with the current count.
                value = Math.Max(1, value);
                if (m_lAverageFrameCount == value)
                {
                    return;
                }
                ResetAverageAndClearCache();
                SetAveragingFrameCount(value);
                NotifyPropertyChanged(c_AverageFrameCount);
            }
        }

        public RestrictionsType Restictions
        {
            get { return _restrictionsType; }
            set
            {
                if (_restrictionsType == value)
                {
                    return;
                }
                _restrictionsType = value;
                // The notification name follows the property's spelling, not the "Restrictions"
                // serialization key.
                NotifyPropertyChanged("Restictions");
            }
        }
        #endregion

        #region Internal and Private Methods

        public void UpdateAveragingSetup(bool AlwaysResetAverage = false)
        {
            // Continues only when Averaging does not include every bit of AverageNone; otherwise
            // it returns without resetting or touching the end time.
            if (((int)Averaging & (int)AverageMethod.AverageNone) != (int)AverageMethod.AverageNone)
            {
                if (AlwaysResetAverage)
                {
                    ResetAverageAndClearCache();
                }

            }
            else
            {
                return;
            }
            SetAveragingEndTime();
        }

        /// <summary>
        /// Returns NaN when there is no layout, no active trace or no start time. Reading
        /// Averaging_StartTime may lazily set the start time.
        /// </summary>
        private double CalculateAveragingEndTime()
        {
            if (_displayLayout == null)
            {
                return double.NaN;
            }
            if (_displayLayout.ActiveTrace == null)
            {
                return double.NaN;
            }
            double start = Averaging_StartTime;
            if (double.IsNaN(start))
            {
                return double.NaN;
            }
            double fs = _displayLayout.SampleRate;
            double singleFrameTime = _displayLayout.FrameSize * (1.0 / fs);
            // The end is the first frame plus count - 1 strides of frameTime × (1 - overlap). For
            // example, at 1000 Hz with a frame of 1024, a count of 2 and an overlap of 0.3, this
            // gives 1.024 + 0.7168 = 1.7408 s after the start.
            double averageTime = start + singleFrameTime + (AverageFrameCount - 1) * singleFrameTime * (1 - Averaging_Overlap);
            double floatnumsamples = (averageTime - start) * fs;
            // The span is truncated toward zero to a whole number of samples, so 1740.8 samples
            // becomes 1740 and the end becomes start + 1.740 s.
            long name = (long)floatnumsamples;
            averageTime = start + name / fs;

            return averageTime;
        }

        void ISpectralDisplaySpectralSetup.ResetAverage()
        {
            ResetAverageAndClearCache();
        }

        private void ResetAverageAndClearCache()
        {
            // Does nothing when there is no layout or no Pages; pages that are not spectral pages
            // are skipped.
            var pages = _displayLayout?.Pages;
            if (pages == null)
            {
                return;
            }

            foreach (BasePage page in pages)
            {
                var spectralpage = page as SpectralPageDataModel;
                if (spectralpage != null)
                {
                    spectralpage.ResetAverageAndClearCache();
                }
            }
        }

        private void SetAveraging(AverageMethod Average)
        {
            // The method is stored before the reset, so the pages are reset for the new method.
            m_Averaging = Average;
            ResetAverageAndClearCache();
        }

        private void SetAveragingOverlap(double value)
        {
            // UpdateAveragingSetup(true) forces a reset and recomputes the end time when averaging
            // is active.
            m_dAveraging_Overlap = value;
            UpdateAveragingSetup(true);
        }

        private void SetAveragingFrameCount(int value)
        {
            // The count is stored even when there are no pages; in that case the end time is not
            // recomputed.
            m_lAverageFrameCount = value;
            var pages = _displayLayout?.Pages;
            if (pages == null)
            {
                return;
            }

            foreach (BasePage page in pages)
            {
                var spectralpage = page as SpectralPageDataModel;
                if (spectralpage != null)
                {
                    spectralpage.SetAveragingFrameCount(value);
                }
            }
            // No forced reset is needed here because the AverageFrameCount setter has already
            // reset all pages.
            UpdateAveragingSetup(false);
        }

        private void SetAveragingEndTime()
        {
            // Going through the property setter means a notification is raised only when the
            // computed end time actually changes.
            Averaging_EndTime = CalculateAveragingEndTime();
        }

        private bool AreDoublesEqual(double a, double b, double tolerance = 1e-09)
        {
            // Uses an absolute tolerance of 1e-9 by default, whatever the size of the values.
            return Math.Abs(a - b) <= tolerance;
        }


        #endregion
    }
}
