/*
 * Exposes the layout model's bindable state. This covers the linked display name and layout, live
 * and recording behaviour, frame size, sample rate and start/end time, plus post-load restoration
 * of the display link. Setters skip equal values and raise property notifications. Most of them
 * also pass the new value to an abstract Set…Abstract member so derived layouts can apply it.
 * Frame size and sample rate together set the time reference's Duration as FrameSize / SampleRate.
 */
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Components;
using Perception.Core.Serialization;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.DisplayLink;
using Perception.Win32;
using System;
using System.Collections.ObjectModel;
using TimeDisplayLib;
using TimeView;

namespace Perception.SpectralDisplay.Data.Model
{
    /// <summary>
    /// Base layout to implement similar functionality for View Model. Needs to be implemented for ILO and DXF seperately.
    /// </summary>
    /// <seealso cref="Perception.Interfaces.IWPFBaselayout" />
    public abstract partial class BaseLayoutDataModel
    {
        #region IWPFBaselayout Properties

        public virtual IWPFBaseTrace ActiveTrace
        {
            get { return ActivePage?.ActiveTrace; }
        }

        /// <summary>
        /// Setting a different name resolves it through DisplayHelper and relinks with start-time
        /// update and sync. The display-dependent properties are notified only when the underlying
        /// layout changed. Otherwise only the name is notified. SetLinkedDisplay may still ignore
        /// the request, for example when unlicensed, in which case the layout stays as before.
        /// </summary>
        public string LinkedDisplay
        {
            get
            {
                return _linkedDisplay;
            }
            set
            {
                if (value == _linkedDisplay)
                {
                    return;
                }

                var oldLink = m_itfLinkedDisplayLayout;

                _linkedDisplay = value;

                var newDisplay = DisplayHelper.GetDisplay(_linkedDisplay);

                SetLinkedDisplay(newDisplay, true, true);

                if (oldLink != newDisplay?.Layout)
                {
                    NotifyPropertyChanged(c_LinkedDisplay);
                    NotifyPropertyChanged("LinkedDisplayObject");
                    NotifyPropertyChanged("StartTime");
                    NotifyPropertyChanged(c_SampleRate);
                }
                else
                {
                    NotifyPropertyChanged(c_LinkedDisplay);
                }
            }
        }

        private string _serializedLinkedDisplayName = string.Empty;
        /// <summary>
        /// Holds the linked display name read by the serialization constructor. The LinkedDisplay
        /// setter and PostLoad work from _linkedDisplay.
        /// </summary>
        public string SerializedLinkedDisplayName
        {
            get
            {
                return _serializedLinkedDisplayName;
            }
        }

        public DLayout LinkedDisplayLayout
        {
            get
            {
                return m_itfLinkedDisplayLayout;
            }
        }

        /// <summary>
        /// Looks the display up by name through DisplayHelper on every read, so it is not cached.
        /// </summary>
        public ITimeDisplay LinkedDisplayObject
        {
            get
            {
                return DisplayHelper.GetDisplay(_linkedDisplay);
            }
        }

        private SpectralDisplayLiveBehaviour _liveBehaviour = SpectralDisplayLiveBehaviour.NewestAndPause;
        public virtual SpectralDisplayLiveBehaviour LiveBehaviour
        {
            get { return _liveBehaviour; }
            set
            {
                if (_liveBehaviour == value)
                {
                    return;
                }

                _liveBehaviour = value;

                NotifyPropertyChanged(nameof(LiveBehaviour));
            }
        }

        /// <summary>
        /// After recording starts or stops, Duration is recomputed from the frame size and sample
        /// rate. For example, 4096 samples at 51200 Hz give 0.08 s. A NaN SampleRate gives a NaN
        /// Duration.
        /// </summary>
        bool IWPFBaselayout.OngoingRecording
        {
            get { return _ongoingRecording; }
            set
            {
                if (_ongoingRecording == value)
                {
                    return;
                }

                _ongoingRecording = value;
                SetOngoingRecordingAbstract(_ongoingRecording);

                NotifyPropertyChanged("OngoingRecording");
                NotifyPropertyChanged("ActiveTrace");

                _timeReference.Duration = m_nFrameSize / SampleRate;
            }
        }
        protected bool _ongoingRecording = false;

        private bool _trackNewestData;
        public virtual bool TrackNewestData
        {
            get { return _trackNewestData; }
            set
            {
                if (_trackNewestData == value)
                {
                    return;
                }

                _trackNewestData = value;
                SetTrackNewestDataAbstract(_trackNewestData);

                NotifyPropertyChanged(nameof(TrackNewestData));
            }
        }

        LiveState IWPFBaselayout.LiveState
        {
            get { return LiveState; }
        }
        /// <summary>
        /// Built as a bit set. The behaviour's value is masked with LiveMask, and narrowed further
        /// with Mask while not recording unless behaviour is Off. OnAndAutoStop is replaced by Live
        /// while recording and by Mask otherwise. Recording is then added while recording, and
        /// Tracking is added only when TrackNewestData is on and recording is ongoing.
        /// </summary>
        protected LiveState LiveState
        {
            get
            {
                int state = (int)LiveBehaviour; //Always on
                state &= (int)LiveState.LiveMask;

                if (!_ongoingRecording && LiveBehaviour != SpectralDisplayLiveBehaviour.Off)
                {
                    state &= (int)LiveState.Mask;
                }

                if (LiveBehaviour == SpectralDisplayLiveBehaviour.OnAndAutoStop)
                {
                    state = _ongoingRecording ? (int)LiveState.Live : (int)LiveState.Mask;
                }
                state |= _ongoingRecording ? (int)LiveState.Recording : 0;
                state |= TrackNewestData && _ongoingRecording ? (int)LiveState.Tracking : 0;

                return (LiveState)state;
            }
        }
        private AcquisitionLayout _acquisitionLayout;
        /// <summary>
        /// The value is stored without any notification or call to the derived class.
        /// </summary>
        public AcquisitionLayout AcquisitionLayout
        {
            get
            {
                return _acquisitionLayout;
            }
            set
            {
                if (_acquisitionLayout == value)
                {
                    return;
                }

                _acquisitionLayout = value;
            }
        }

        /// <summary>
        /// Recomputed on every read. SetLinkedDisplay and a YAnno_Width page change notify it.
        /// </summary>
        public double YAnnoWidthRatio
        {
            get
            {
                return GetYAnnoWidthRatio();
            }
        }

        #endregion

        #region IWPFBaselayout Methods
        /// <summary>
        /// Frame sizes below 1 become 1, so 0 becomes 1, and derived classes can then adjust them
        /// through MakeValidFrameSize. The FrameSize setter updates Duration and notifies. The
        /// StartTime setter already calls SetStartTimeAbstract. The explicit calls that follow pass
        /// both values to the derived class once more.
        /// </summary>
        internal virtual void SetStartTimeAndFrameSize(double dStartTime, int nFrameSize)
        {
            nFrameSize = Math.Max(nFrameSize, 1);

            FrameSize = MakeValidFrameSize(nFrameSize);

            // Apply the current value to the display
            StartTime = dStartTime;
            SetStartTimeAbstract(StartTime);
            SetFrameSizeAbstract(m_nFrameSize);
        }

        /// <summary>
        /// The base version returns the value unchanged and ignores roundUp.
        /// </summary>
        internal virtual int MakeValidFrameSize(int value, bool roundUp = true)
        {
            return value;
        }

        internal void CalcAndFirePageProgressChanged()
        {
            // The progress is computed and compared under m_Lock. The notification is raised after
            // the lock is released, and only when the value actually changed.
            lock (m_Lock)
            {
                double dProgress = CalcLayoutProgress();
                if (dProgress == m_dLayoutProcessProgress)
                {
                    return;
                }
                m_dLayoutProcessProgress = dProgress;
            }
            NotifyPropertyChanged(c_LayoutProcessProgress);
        }

        #endregion
        #region Data Properties

        public int SweepID
        {
            get
            {
                return m_nSweepId;
            }
        }


        /// <summary>
        /// The Duration update is skipped when no time reference is set.
        /// </summary>
        public int FrameSize
        {
            get
            {
                return m_nFrameSize;
            }
            set
            {
                if (m_nFrameSize == value)
                {
                    // No work is needed
                    return;
                }

                m_nFrameSize = value;
                if (_timeReference != null)
                {
                    _timeReference.Duration = value / SampleRate;
                }

                NotifyPropertyChanged(c_FrameSize);
            }
        }

        /// <summary>
        /// Prefers the review sample rate of the active page's sample-rate source trace. It falls
        /// back to the loaded rate from serialization or SetReloadedSampleRate, and is NaN when
        /// neither is known.
        /// </summary>
        public double SampleRate
        {
            get
            {
                double dSampleRate = double.NaN;

                var item = SampleRateSource;
                if (item != null)
                {
                    dSampleRate = item.SampleRateReview;
                }

                if (double.IsNaN(dSampleRate))
                {
                    dSampleRate = m_dLoadedSampleRate;
                }
                return dSampleRate;
            }
        }



        public virtual IWPFBaseTrace SampleRateSource
        {
            get
            {
                var page = ActivePage;
                return page?.SampleRateSource;
            }
        }

        #endregion

        #region private helpers

        ReadOnlyObservableCollection<IWPFBaseTrace> ITraceProvider.AvailableTraces
        {
            get
            {
                return ActivePage?.AvailableTraces;
            }
        }
        #region Serialization post load
        /// <summary>
        /// Restores the display link after deserialization by looking up the component named by
        /// _linkedDisplay. Only a COM component is linked. If its interface is not an ITimeDisplay,
        /// SetLinkedDisplay receives null. Any failure is reported and the link name cleared. Hooks
        /// and the derived post-load step always run afterwards.
        /// </summary>
        public void PostLoad()
        {
            if (!string.IsNullOrEmpty(_linkedDisplay))
            {
                // Attempt to restore the link to the display
                IDisplay itfDisplay = Common.ProgramProvider.Program.ComponentManager[_linkedDisplay] as IDisplay;
                try
                {
                    if (itfDisplay is IComComponent itfComDisplay)
                    {
                        SetLinkedDisplay(itfComDisplay.ComInterface as ITimeDisplay, true, true);
                    }
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    this.LinkedDisplay = null;
                }
            }

            HookAbstract();
            PostLoadAbstract();
        }
        #endregion

        /// <summary>
        /// The frame size is the rounded span in samples, passed through MakeValidFrameSize. For
        /// example, 2.0 to 2.5 s at 1000 Hz gives 500. With a NaN or zero rate the frame size is
        /// kept. When both the frame size and the start time change, they are applied together.
        /// Otherwise only the one that changed is set.
        /// </summary>
        public virtual void SetStartTimeAndEndTime(double dNewStart, double dNewEnd, bool roundUp = true)
        {
            double sampleRate = this.SampleRate;

            int frameSize = FrameSize;

            if (!double.IsNaN(sampleRate) && sampleRate != 0)
            {
                frameSize = MakeValidFrameSize((int)Math.Round((dNewEnd - dNewStart) * sampleRate), roundUp);
            }
            if (frameSize != FrameSize && StartTime != dNewStart)
            {
                SetStartTimeAndFrameSize(dNewStart, frameSize);
            }
            else if (frameSize != FrameSize)
            {
                FrameSize = frameSize;
            }
            else if (StartTime != dNewStart)
            {
                StartTime = dNewStart;
            }
        }

        /// <summary>
        /// This starting value stays until a page property sync or an XAnno_Mode change sets it.
        /// </summary>
        private TimeView.XAnnoModeType _xAnnotationMode = (TimeView.XAnnoModeType)4;
        public TimeView.XAnnoModeType XAnnotationMode
        {
            get
            {
                return _xAnnotationMode;
            }

            set
            {
                if (value == _xAnnotationMode)
                {
                    return;
                }

                _xAnnotationMode = value;

                NotifyPropertyChanged("XAnnotationMode");
            }
        }
        #endregion
    }
}
