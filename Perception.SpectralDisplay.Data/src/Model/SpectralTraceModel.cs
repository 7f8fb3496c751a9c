/*
 * Adapts an FFT data source to a spectral display trace. It keeps one review data trace
 * (m_objData), created by the injected factory, and an optional live data trace (m_objDataLive)
 * that exists only while the layout is live-averaging or tracking and running. Property-change and
 * invalidation events from both data traces are turned into this model's own notifications and
 * events. Changes to the display layout and spectral setup flow the other way, into the data
 * traces. Times are mapped through a linked time display before frames are requested. The factory
 * must be set before InitializeInternal runs, because that method creates the review trace through
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Perception.Components;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.FFT;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Win32;
using RecordingInterface;
using TimeDisplayLib;
using TimeView;
using DataSrcManager;

using LiveStates = Perception.Interfaces.LiveState;
namespace Perception.SpectralDisplay.Data.Model
{
    /// <summary>
    /// Display trace model for one spectral trace; beyond the base class state, only the factory is
    /// written during serialization.
    /// </summary>
    [Serializable]
    public class SpectralTraceModel : BaseTrace, ISpectralDisplayTrace, ITrackingBehaviour
    {
        private ISpectralDisplaySpectralSetup _spectralSetup;
        private ISpectralDisplaySetup _displaySetup;
        protected IFFTDataTrace m_objData;
        IFFTDataTraceLive m_objDataLive;
        readonly DTrace _trace;
        /// <summary>
        /// Key under which the factory is stored in and read from the serialization info.
        /// </summary>
        private const string c_Factory = "Factory";

        protected ISpectralFactory Factory { get; set; }

        /// <summary>
        /// Sets the factory, layout and setups before InitializeInternal, which needs the factory
        /// to build the review trace. Layout and spectral setup handlers are attached last, so they
        /// never fire against a missing data trace.
        /// </summary>
        public SpectralTraceModel(DTrace trace, IWPFBasePage Page, ISpectralDisplayLayout displayLayout, ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup, ISpectralFactory factory)
            : base(Page)
        {
            _name = string.Empty;
            m_objFrameLock = new object();
            m_DataManager = new DataManagerClass();
            Factory = factory;
            _trace = trace;
            m_baseLayout = displayLayout;
            _spectralSetup = spectralSetup;
            _displaySetup = displaySetup;
            // The data source path is taken from the trace's properties; it stays null when the
            // trace or its properties are null.
            _dataSourcePath = _trace?.TraceProp?.DataSourceName;
            InitializeInternal();
            m_baseLayout.HookPropertyChanged(OnDisplayLayoutChanged);
            _spectralSetup.HookPropertyChanged(OnSpectralSetupChanged);
        }

        /// <summary>
        /// Supplies the same collaborators as the constructor to an existing instance and rebuilds
        /// the review trace. The page argument is not stored here.
        /// </summary>
        public void InjectDependencies(IWPFBasePage Page, ISpectralDisplayLayout displayLayout, ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup, ISpectralFactory factory)
        {
            Factory = factory;
            m_baseLayout = displayLayout;
            _spectralSetup = spectralSetup;
            _displaySetup = displaySetup;
            InitializeInternal();
            m_baseLayout.HookPropertyChanged(OnDisplayLayoutChanged);
            _spectralSetup.HookPropertyChanged(OnSpectralSetupChanged);
        }

        /// <summary>
        /// Teardown order: review trace first, then live trace, then the handlers on the layout and
        /// spectral setup.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                ClearCache(); // ensure this is done first otherwise LiveData will be null!
                if (m_objData != null)
                {
                    // Handlers are detached before disposal so the disposed trace cannot call back
                    // into this model.
                    Unhook(m_objData);
                    m_objData.Dispose();
                    m_objData = null;
                }

                DisposeLiveTrace();
                m_baseLayout.UnhookPropertyChanged(OnDisplayLayoutChanged);
                _spectralSetup.UnhookPropertyChanged(OnSpectralSetupChanged);
            }
            base.DisposeInternal(disposing);
        }

        private string _name = string.Empty;
        private readonly object m_objFrameLock = new object();
        private DataManager m_DataManager = new DataManagerClass();

        // Serialization/Desearilizaion

        protected SpectralTraceModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Restores only the factory; the other collaborators are not part of the serialized
            // state.
            Factory = info.GetValue(c_Factory, Factory);
        }

        #region ISerializable Members
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(c_Factory, Factory);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Reacts to layout changes. StopProcessing works as a one-shot request: the flag is
        /// cleared on the layout before the stop is handled. FrameSize forwards the new size to
        /// both data traces.
        /// </summary>
        protected virtual void OnDisplayLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StopProcessing":
                    BaseLayout.StopProcessing = false;
                    StopProcessing();
                    break;
                case "FrameSize":
                        SetFrameSize(BaseLayout.FrameSize);
                break;
            }
        }

        /// <summary>
        /// Subscribes to the live trace's property changes, cleared-data notice and subscription
        /// information.
        /// </summary>
        void HookLive(IFFTDataTraceLive objData)
        {
            if (objData != null)
            {
                objData.HookPropertyChanged(new PropertyChangedEventHandler(OnLiveDataTraceChanged));
                objData.LiveDataCleared += OnLiveDataInvalidated;
                objData.SubscriptionInformationEvent += LiveData_SubscriptionInformationEvent;
            }
        }

        /// <summary>
        /// Mirror of HookLive; removes the same three handlers.
        /// </summary>
        void UnhookLive(IFFTDataTraceLive objData)
        {
            if (objData != null)
            {
                objData.UnhookPropertyChanged(new PropertyChangedEventHandler(OnLiveDataTraceChanged));
                objData.LiveDataCleared -= OnLiveDataInvalidated;
                objData.SubscriptionInformationEvent -= LiveData_SubscriptionInformationEvent;
            }
        }

        /// <summary>
        /// Renames live trace notifications for this model's consumers: the trace's Data becomes
        /// LiveData.
        /// </summary>
        void OnLiveDataTraceChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Data":
                    NotifyPropertyChanged("LiveData");
                    break;
                case "LiveDataEndTime":
                    NotifyPropertyChanged("LiveDataEndTime");
                    break;
            }
        }

        /// <summary>
        /// NaN when no live trace exists.
        /// </summary>
        public double LiveDataEndTime
        {
            get
            {
                return m_objDataLive != null ? m_objDataLive.LiveDataEndTime : double.NaN;
            }

        }

        /// <summary>
        /// Tells the owning page only when the live subscription could not use the requested frame
        /// size. For example, requested 4096 and actual 2048 is forwarded, while 4096 and 4096 is
        /// ignored. Nothing is sent when the parent is not a SpectralPageDataModel.
        /// </summary>
        void LiveData_SubscriptionInformationEvent(int requestedFrameSize, int actualFrameSize)
        {
            if (requestedFrameSize == actualFrameSize)
                return;
            if (Parent is SpectralPageDataModel page)
                page.SubscriptionInformation(requestedFrameSize, actualFrameSize);
        }
        /// <summary>
        /// Unhooks first so that calling Hook twice on the same trace does not add each handler
        /// twice.
        /// </summary>
        void Hook(IFFTDataTrace objData)
        {
            if (objData != null)
            {
                Unhook(objData);
                objData.HookPropertyChanged(new PropertyChangedEventHandler(OnDataTraceChanged));
                objData.DataInvalidated += OnDataInvalidated;
                objData.DataSourceValidityChanged += Data_DataSourceValidityChanged;
            }
        }

        /// <summary>
        /// Earliest point in review data coverage. NaN if not known.
        /// </summary>
        public double ReviewDataStartTime => m_objData != null ? m_objData.ReviewDataStartTime : double.NaN;

        /// <summary>
        /// Last point in review data coverage. NaN if not known.
        /// </summary>
        public double ReviewDataEndTime => m_objData != null ? m_objData.ReviewDataEndTime : double.NaN;

        /// <summary>
        /// Fetches a review frame for an absolute time range. Returns false when there is no review
        /// trace. ProcessProgress is set to 0 before the fetch and to 100 after it.
        /// </summary>
        bool ISpectralDisplayTrace.GetNewFrameData(double startTime, double endTime)
        {
            bool? result = false;
            if (m_objData is null) return result.Value;
            ProcessProgress = 0.0;
            // Both the start and end times go through the linked time display.
            result = m_objData?.GetFrame(ConvertToRelativeTraceTime(startTime), ConvertToRelativeTraceTime(endTime), FrameSize, SweepID, out _);
            ProcessProgress = 100.0;
            return result.GetValueOrDefault();
        }

        /// <summary>
        /// Requests a live frame ending at the newest live data. Its length is FrameSize divided by
        /// the live sample rate. For example, a frame size of 1024 at 2048 Hz with the end at 10.0
        /// gives the range 9.5 to 10.0. Returns false without a live trace.
        /// </summary>
        bool ISpectralDisplayTrace.GetNewLiveFrameData(double starttime)
        {
            if (m_objDataLive == null)
                return false;

            return this.m_objDataLive.AddFrame(LiveDataEndTime - (FrameSize / SampleRateLive), LiveDataEndTime, false);
        }
        // Data manager Event 
        public event EventHandler DataInvalidated;
        public event EventHandler LiveDataInvalidated;
        /// <summary>
        /// A change in the data source's validity is reported to listeners the same way as
        /// invalidated data.
        /// </summary>
        private void Data_DataSourceValidityChanged()
        {
            DataInvalidated?.Invoke(this, null);
        }

        /// <summary>
        /// After raising DataInvalidated, refreshes the name from the pool entry for
        /// DataSourcePath. The name becomes "---" when that entry has no data source. The layout
        /// start time is set to the signal start only while it is still NaN, so a start time the
        /// user has chosen is kept.
        /// </summary>
        public override void OnDataInvalidated()
        {
            DataInvalidated?.Invoke(this, null);

            if (m_DataManager.PoolEntries.EntryExists(DataSourcePath))
            {
                PoolEntry objPe = m_DataManager.PoolEntries[DataSourcePath];
                IDataSrc objDataSrc = objPe.DataSource;
                Name = objDataSrc == null ? "---" : objDataSrc.Name;

                if (objDataSrc != null && double.IsNaN(m_baseLayout.StartTime))
                    m_baseLayout.StartTime = SignalStartTime;
            }
        }

        /// <summary>
        /// Re-raises the live trace's cleared-data notice with this model as sender.
        /// </summary>
        void OnLiveDataInvalidated(object sender, EventArgs e)
        {
            LiveDataInvalidated?.Invoke(this, null);
        }

        void Unhook(IFFTDataTrace objData)
        {
            if (objData != null)
            {
                objData.UnhookPropertyChanged(new PropertyChangedEventHandler(OnDataTraceChanged));
                objData.DataInvalidated -= OnDataInvalidated;
                objData.DataSourceValidityChanged -= Data_DataSourceValidityChanged;
            }
        }

        /// <summary>
        /// Forwards review trace changes: Data is renamed to ReviewData. A Name change copies both
        /// the trace's name and its pool entry name onto this model.
        /// </summary>
        protected virtual void OnDataTraceChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Units":
                    NotifyPropertyChanged("Units");
                    break;

                case "Data":
                    NotifyPropertyChanged("ReviewData");
                    break;

                case "ReviewDataStartTime":
                    NotifyPropertyChanged("ReviewDataStartTime");
                    break;

                case "Name":
                    Name = m_objData.Name;
                    PoolEntry = m_objData.PoolEntryName;
                    break;
            }
        }

        /// <summary>
        /// Looks up a cached frame from the layout's start time and frame size rather than from the
        /// current frame. Returns null when there is no review trace or nothing is cached.
        /// </summary>
        IFFTFrame GetCachedFrame()
        {
            var startTime = BaseLayout.StartTime;
            var end = BaseLayout.FrameSize;
            IFFTFrame framecache = null;

            m_objData?.GetCachedFrame(ConvertToRelativeTraceTime(startTime), end, -1, out framecache);
            return framecache;
        }

        /// <summary>
        /// A spectrum type change goes only to the live trace. Units is raised as well, so bindings
        /// re-read the unit text.
        /// </summary>
        protected virtual void OnSpectralSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "SpectrumType":
                    SetSpectrum(_spectralSetup.SpectrumType);
                    NotifyPropertyChanged("Units");
                    break;
            }
        }
        #endregion

         /// <summary>
         /// Reads the review trace's current frame under m_objFrameLock. ReviewData and the frame
         /// time properties all go through this getter.
         /// </summary>
         public IFFTFrame CurrentFrame
        {
            get
            {
                    lock (m_objFrameLock)
                    {
                        return m_objData?.CurrentFrame;
                    }
            }
        }

        public IFFTFrame CurrentFrameLive =>  m_objDataLive?.CurrentFrame;

        /// <summary>
        /// Returns entire array of review data or null
        /// </summary>
        public double[] ReviewData => CurrentFrame?.Data;

        /// <summary>
        /// Returns entire array of live data or null
        /// </summary>
        public double[] LiveData => CurrentFrameLive?.Data;

        /// <summary>
        /// A frame that is not a queue item counts as ready. A queued frame is ready only when its
        /// state is neither PROCESSING nor IDLE.
        /// </summary>
        internal bool CurrentFrameReady
        {
            get
            {
                 IQueueStateItem objQI = CurrentFrame as IQueueStateItem;

                if (objQI == null)
                    return true;

                if (objQI.ItemState == QueueItemState.PROCESSING || objQI.ItemState == QueueItemState.IDLE)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Returns a time which will be between 0 and trace duration.
        /// </summary>
        internal double ConvertToRelativeTraceTime(double time)
        {
            // With no linked time display, the time is returned unchanged.
            ITimeDisplay timedisplay = BaseLayout.LinkedDisplayObject;
            if (timedisplay == null) return time;
            // first is a conversion of the frame's time on the active track, into the displayed (time) domain	    
            // the second is conversion of the position in the time domain, to the current
            // Now the frame's time is in the Time domain.
            timedisplay.ConvertRelativeTraceTimeToDisplayTime(timedisplay.ActiveTrace, time, out time);

            // Now it must be converted to Trace's Time
            timedisplay.ConvertDisplayTimeToRelativeTraceTime(LinkedTrace, time, out time);

            return time;
        }

        /// <summary>
        /// Builds a new live trace for the current pool entry and does nothing when there is none.
        /// Any previous live trace is disposed first. If the pool entry is rejected, the new trace
        /// is disposed and m_objDataLive stays null. Handlers are attached only on success.
        /// </summary>
        internal void CreateLiveDataTrace()
        {
            if (string.IsNullOrEmpty(PoolEntry))
                return;

            if (m_objDataLive != null)
            {
                m_objDataLive.Dispose();
                m_objDataLive = null;
            }

            m_objDataLive = new FFTDataTraceLive(this, Factory);

            if (!m_objDataLive.SetPoolEntry(PoolEntry, OngoingRecording))
            {
                m_objDataLive.Dispose();
                m_objDataLive = null;
                return;
            }
            HookLive(m_objDataLive);
        }

        internal override void StopProcessing()
        {
            return;
        }

        /// <summary>
        /// Applies the averaging frame count to both the review and the live trace, whichever
        /// exist.
        /// </summary>
        internal void SetAveragingFrameCount(int value)
        {
            m_objData?.SetAveragingFrameCount(value);
            m_objDataLive?.SetAveragingFrameCount(value);
        }

        /// <summary>
        /// Resets and removes act only on the review trace's averager.
        /// </summary>
        public void ResetAverage()
        {
            m_objData?.ResetAverager();
        }

        public void RemoveAverager()
        {
            m_objData?.RemoveAverager();
        }

        public void ClearCache()
        {
            m_objData?.ClearCache();
        }

        internal void SetSpectrum(SpectrumType SpectrumType)
        {
            m_objDataLive?.SpectrumTypeChanged(SpectrumType);
        }

        /// <summary>
        /// Cached review frames were computed at the old frame size, so the cache is cleared. The
        /// live trace is told the new size instead.
        /// </summary>
        internal override void SetFrameSize(int value)
        {
            m_objData?.ClearCache();

            m_objDataLive?.FrameSizeChanged(value);
        }

        /// <summary>
        /// Falls back to the base class rates when there is no review trace.
        /// </summary>
        public override ICollection<double> GetSampleRates()
        {
            return m_objData == null ? base.GetSampleRates() : m_objData.GetSampleRates();
        }

        /// <summary>
        /// Raises Name only when the value actually changes.
        /// </summary>
        public override string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                    return;
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Set from the trace in the constructor. OnDataInvalidated uses it as the key into the
        /// data manager's pool entries.
        /// </summary>
        private string _dataSourcePath;
        public override string DataSourcePath
        {
            get => _dataSourcePath;
            set
            {
                if (_dataSourcePath == value)
                    return;
                _dataSourcePath = value;
            }
        }

        /// <summary>
        /// Empty text, not null, when there is no review trace.
        /// </summary>
        public override string Units => m_objData == null ? string.Empty : m_objData.Units;

        /// <summary>
        /// Falls back to the signal start time when there is no current frame, and that in turn is
        /// NaN without a review trace.
        /// </summary>
        [DefaultValue(0.0)]
        public override double CurrentFrameStartTime
        {
            get
            {
                if (CurrentFrame == null)
                { return SignalStartTime; }
                return CurrentFrame.StartTime;
            }
        }

        /// <summary>
        /// Falls back to the signal end time when there is no current frame.
        /// </summary>
        [DefaultValue(0.0)]
        public override double CurrentFrameEndTime
        {
            get
            {
                if (CurrentFrame != null)
                {
                    return CurrentFrame.EndTime;
                }
                return SignalEndTime;
            }
        }

        /// <summary>
        /// These signal times and sample rates are NaN when the matching data trace is absent.
        /// </summary>
        public override double SignalStartTime => this.m_objData != null ? this.m_objData.StartTime : double.NaN;

        public override double SignalEndTime => this.m_objData != null ? this.m_objData.EndTime : double.NaN;

        public override double SampleRateReview => this.m_objData != null ? this.m_objData.SampleRate : double.NaN;

        public override double SampleRateLive => this.m_objDataLive != null ? this.m_objDataLive.SampleRate : double.NaN;

        /// <summary>
        /// Replaces the review trace with a fresh one from the factory, bound to the current pool
        /// entry and hooked. Progress is marked complete because nothing is pending yet.
        /// </summary>
        protected override void InitializeInternal()
        {
            if (m_objData != null)
            {
                m_objData.Dispose();
                m_objData = null;
            }

            m_objData = Factory.CreateFFTDataTrace(this);

            m_objData.SetPoolEntry(PoolEntry);
            Hook(m_objData);
            ProcessProgress = 100.0;
        }

        /// <summary>
        /// Rebuilds the review trace after the base sync has updated the trace properties. The old
        /// trace is unhooked and disposed before the new one is created.
        /// </summary>
        public override void SyncWithTrace(DTrace trace)
        {
            base.SyncWithTrace(trace);
            Unhook(m_objData);
            if (m_objData != null)
            {
                m_objData.Dispose();
                m_objData = null;
            }

            m_objData = Factory.CreateFFTDataTrace(this);

            m_objData.SetPoolEntry(PoolEntry);
            Hook(m_objData);

            // A live trace is kept when LiveState contains AVERAGING_LIVE, or contains both
            // TRACKING and RUNNING. With only TRACKING set, the live trace is disposed.
            if ((((BaseLayout as ISpectralDisplayLayout).LiveState
                & LiveStates.AVERAGING_LIVE) == LiveStates.AVERAGING_LIVE) ||
                (((BaseLayout as ISpectralDisplayLayout).LiveState
                & (LiveStates.TRACKING | LiveStates.RUNNING)) == (LiveStates.TRACKING | LiveStates.RUNNING)))
            {
                CreateLiveDataTrace();
            }
            else
            {
                if (m_objDataLive != null)
                {
                    m_objDataLive.Dispose();
                    m_objDataLive = null;
                }
            }
            // The new review trace may report different units.
            NotifyPropertyChanged("Units");
        }

        /// <summary>
        /// Rebinds the existing review trace rather than recreating it.
        /// </summary>
        protected override void SetPoolEntryInternal(string value)
        {
            if (m_objData != null)
            {
                m_objData.SetPoolEntry(value);
            }
        }

        /// <summary>
        /// Uses the current frame, or a cached frame for the layout's start time when there is no
        /// current frame. Returns NaN when there is no spectral setup or no frame. Whether the X
        /// axis uses a log scale is passed to the frame lookup.
        /// </summary>
        public double GetValueAtFrequency(double dFrequency)
        {
            var fftFrame = CurrentFrame ?? GetCachedFrame();
            if (_spectralSetup == null)
                return double.NaN;

            double d = double.NaN;
            fftFrame?.GetValueAtFrequency(dFrequency, out d, _displaySetup.XScale.Style == SpectralDisplayXAxisStyle.LogScale,false);

            return d;
        }

        /// <summary>
        /// Called by view after it has loaded and is ready to respond to events
        /// this is so the reaction to a display property change isn't until the view has a chance to update itself.
        /// </summary>
        /// <returns>True if this FFT Data Trace has a valid data source;otherwise false</returns>
        public bool CreateSubscription()
        {
            // Creates the live trace on demand. The result is false when it cannot be created, for
            // example when there is no pool entry.
            if (m_objDataLive == null)
                CreateLiveDataTrace();

            return m_objDataLive?.CreateSubscription() ?? false;
        }

        /// <summary>
        /// Only the concrete FFTDataTraceLive supports cancelling; other implementations are left
        /// alone.
        /// </summary>
        public void CancelSubscription(bool removeCurrentFrame)
        {
            if (m_objDataLive == null)
                return;
            (m_objDataLive as FFTDataTraceLive)?.CancelSubscription(removeCurrentFrame);
        }

        /// <summary>
        /// Cancels the subscription and removes the current frame, then detaches handlers before
        /// disposing, so no further events arrive.
        /// </summary>
        public void DisposeLiveTrace()
        {
            if (m_objDataLive == null)
                return;

            (m_objDataLive as FFTDataTraceLive)?.CancelSubscription(true);

            UnhookLive(m_objDataLive);
            m_objDataLive?.Dispose();
            m_objDataLive = null;
        }

        /// <summary>
        /// Each setting falls back to a fixed default when its setup is absent.
        /// </summary>
        public bool AveragingEnabled => _spectralSetup?.AveragingEnabled ?? false;

        public AverageMethod Averaging => _spectralSetup?.Averaging ?? AverageMethod.Linear;

        public double AveragingOverlap => _spectralSetup?.Averaging_Overlap ?? 0.0;

        public SpectrumType Spectrum => _spectralSetup?.SpectrumType ?? SpectrumType.PSD;

        public FFTWindow Window => _spectralSetup?.WindowType ?? FFTWindow.TRAPEZOID;

        public SpectralDisplayYAxisStyle YAxisStyle => this._displaySetup?.YScale.Style ?? SpectralDisplayYAxisStyle.LogScale;

        public int AveragingFrameCount => _spectralSetup?.AverageFrameCount ?? 1;

        /// <summary>
        /// Visibility is passed to both data traces.
        /// </summary>
        protected override void SetComponentVisible(bool visible)
        {
            m_objData?.SetComponentVisible(visible);

            m_objDataLive?.SetComponentVisible(visible);
        }

        /// <summary>
        /// Without a review trace, neither tracking nor free cursors are offered.
        /// </summary>
        CursorType ITrackingBehaviour.TrackingCursorType =>
            m_objData == null ? CursorType.NONE : m_objData.TrackingCursorType;

        CursorType ITrackingBehaviour.FreeCursorType =>
            m_objData == null ? CursorType.NONE : m_objData.FreeCursorType;

        /// <summary>
        /// skipIteration starts true, so a missing review trace or a NaN frame time tells the
        /// caller to skip this step. The review trace receives the signal start time together with
        /// the caller's state.
        /// </summary>
        public virtual void UpdateReviewStartTime(double dataAddedstartTime, double dataAddedEndTime, ref double currentStartTime, ref double averagingStartime, double dFrameTime, bool processing, ref bool background, double overlap, out bool skipIteration)
        {
            skipIteration = true;
            if (m_objData == null || double.IsNaN(dFrameTime)) return;
            m_objData.UpdateReviewStartTime(GetSignalStartTime(), dataAddedstartTime, dataAddedEndTime, ref currentStartTime, ref averagingStartime, dFrameTime, processing, ref background, overlap, out skipIteration);
        }

        /// <summary>
        /// The replay and frame helpers report a request duration of 0 when there is no review
        /// trace. Otherwise they pass the caller's start times by reference to the review trace,
        /// which updates them.
        /// </summary>
        public virtual void ReplayNextStartTime(ref double currentStartTime, ref double averagingStartime, double dFrameTime, out double requestDuration, double overlap)
        {
            requestDuration = 0.0;
            if (m_objData == null) return;
            m_objData.ReplayNextStartTime(ref currentStartTime, ref averagingStartime, dFrameTime, out requestDuration, overlap);
        }

        public virtual void ReplayPreviousStartTime(ref double currentStartTime, ref double averagingStartime, double dFrameTime, out double requestDuration, double overlap)
        {
            requestDuration = 0.0;
            if (m_objData == null) return;
            m_objData.ReplayPreviousStartTime(GetSignalStartTime(), ref currentStartTime, ref averagingStartime, dFrameTime, out requestDuration, overlap);
        }

        public void FrameEnd(ref double frameStartTime, ref double averageStartTime, double dFrameDuration, out double requestDuration, double overlap, double DataEndTime)
        {
            requestDuration = 0.0;
            if (m_objData == null) return;
            m_objData.FrameEnd(GetSignalStartTime(), ref frameStartTime, ref averageStartTime, dFrameDuration, out requestDuration, overlap, DataEndTime);
        }

        public virtual void ManualFrameStart(ref double currentStartTime, ref double averagingStartime, double dFrameTime, out double requestDuration, double overlap)
        {
            requestDuration = 0.0;
            if (m_objData == null) return;
            m_objData.ManualFrameStart(GetSignalStartTime(), ref currentStartTime, ref averagingStartime, dFrameTime, out requestDuration, overlap);
        }

        /// <summary>
        /// NaN without a review trace; otherwise the review trace decides which start time to show.
        /// </summary>
        public virtual double DisplayedStartTime(double frameStartTime, double averageStartTime)
        {
            if (m_objData == null) return double.NaN;
            return m_objData.DisplayedStartTime(frameStartTime, averageStartTime);
        }
    }
}
