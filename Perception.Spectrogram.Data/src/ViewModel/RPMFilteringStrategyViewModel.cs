using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PRIROLOR.Platform.Presentation.Contour;
using Perception.Core.Conversion;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data.ViewModel.TraceSelection;
using Perception.Core.Extensions;

namespace Perception.Spectrogram.Data.ViewModel
{
    /// <summary>
    /// Exposes the RPM frame-thinning settings (step or one-of-N, speed range, time range,
    /// reference signal) for binding, and turns changes on the underlying properties into change
    /// notifications for the matching view-model members.
    /// </summary>
    public class RPMFilteringStrategyViewModel : PropertyChanged
    {
        private readonly ITraceProvider _traceProvider;
        private readonly IRPMFilteringProperties _rpmFilteringProperties;
        private ObservableCollection<TraceSelectionViewModel.ChannelViewModel> _availableTraces;
        /// <summary>
        /// Upper bound for the speed range editors; the lower bound is always 0.
        /// </summary>
        private const double _maxValue = 100000000d;
        /// <summary>
        /// Largest signal end time seen so far; it only grows, because EndTimeMaxValue takes the
        /// maximum of this and every current trace's end time.
        /// </summary>
        private double _maxTime;

        public RPMFilteringStrategyViewModel(ITraceProvider traceProvider, IRPMFilteringProperties rpmskippingProperties)
        {
            _traceProvider = traceProvider;
            _rpmFilteringProperties = rpmskippingProperties;
            HookPropertyChanged(_traceProvider, OnTraceProviderChanged);
            HookPropertyChanged(_rpmFilteringProperties, RPMSkippingPropertiesChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_traceProvider, OnTraceProviderChanged);
                UnhookPropertyChanged(_rpmFilteringProperties, RPMSkippingPropertiesChanged);
                // _availableTraces is created lazily by the AvailableTraces getter, so it stays
                // null until that getter has been read at least once.
                _availableTraces.Dispose();
                _availableTraces = null;
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Maps each changed model property to every view-model member derived from it, so bound
        /// editors re-read their value and their limits together.
        /// </summary>
        private void RPMSkippingPropertiesChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IRPMFilteringProperties.Step):
                    NotifyPropertyChanged(nameof(RPMStep));
                    break;
                case nameof(IRPMFilteringProperties.OneOfNFactor):
                    NotifyPropertyChanged(nameof(RPMOneOfNFactor));
                    break;
                case nameof(IRPMFilteringProperties.ReferencePoolEntry):
                    NotifyPropertyChanged(nameof(ReferenceSignal));
                    break;
                case nameof(IRPMFilteringProperties.SkippingType):
                    NotifyPropertyChanged(nameof(OneOfNEnabled));
                    NotifyPropertyChanged(nameof(StepEnabled));
                    break;
                // A direction change re-raises both the speed and the time members with all their
                // limits, since either range may be shown differently afterwards.
                case nameof(IRPMFilteringProperties.Direction):
                    {
                        NotifyPropertyChanged(nameof(StartAt));
                        NotifyPropertyChanged(nameof(StopAt));
                        #region ImproveToleratedError
                        NotifyPropertyChanged(nameof(StopAtMaxValue));
                        NotifyPropertyChanged(nameof(StopAtMinValue));
                        NotifyPropertyChanged(nameof(StartAtMinValue));
                        NotifyPropertyChanged(nameof(StartAtMaxValue));
                        #endregion ImproveToleratedError
                        NotifyPropertyChanged(nameof(StartTime));
                        NotifyPropertyChanged(nameof(EndTime));
                        #region ImproveToleratedError
                        NotifyPropertyChanged(nameof(EndTimeMaxValue));
                        NotifyPropertyChanged(nameof(EndTimeMinValue));
                        NotifyPropertyChanged(nameof(StartTimeMinValue));
                        NotifyPropertyChanged(nameof(StartTimeMaxValue));
                        #endregion ImproveToleratedError
                        break;
                    }
                case nameof(IRPMFilteringProperties.XMin):
                case nameof(IRPMFilteringProperties.XMax):
                    NotifyPropertyChanged(nameof(StartAt));
                    NotifyPropertyChanged(nameof(StopAt));
                    #region ImproveToleratedError
                    NotifyPropertyChanged(nameof(StopAtMaxValue));
                    NotifyPropertyChanged(nameof(StopAtMinValue));
                    NotifyPropertyChanged(nameof(StartAtMinValue));
                    NotifyPropertyChanged(nameof(StartAtMaxValue));
                    #endregion ImproveToleratedError
                    break;
                case nameof(IRPMFilteringProperties.MinTime):
                case nameof(IRPMFilteringProperties.MaxTime):
                    NotifyPropertyChanged(nameof(StartTime));
                    NotifyPropertyChanged(nameof(EndTime));
                    #region ImproveToleratedError
                    NotifyPropertyChanged(nameof(EndTimeMaxValue));
                    NotifyPropertyChanged(nameof(EndTimeMinValue));
                    NotifyPropertyChanged(nameof(StartTimeMinValue));
                    NotifyPropertyChanged(nameof(StartTimeMaxValue));
                    #endregion ImproveToleratedError
                    break;
            }
        }

        private void OnTraceProviderChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Drops the cached channel collection so the next read of AvailableTraces rebuilds
                // it from the provider's new trace list.
                case nameof(ITraceProvider.AvailableTraces):
                    _availableTraces.Dispose();
                    _availableTraces = null;
                    NotifyPropertyChanged(nameof(AvailableTraces));
                    break;
            }
        }

        #region StartEnd
        public double StartAt
        {
            get => _rpmFilteringProperties.XMin;
            set => _rpmFilteringProperties.XMin = value;
        }

        public double StartAtMinValue => 0;

        public double StartAtMaxValue => _maxValue;

        /// <summary>
        /// Returns 0 while no start time is set (NaN). Otherwise the value is formatted to two
        /// digits and parsed back, so bound editors see a rounded value, e.g. 1.23456 is shown as
        /// 1.23.
        /// </summary>
        public double StartTime
        {
            get
            {
                if (double.IsNaN(_rpmFilteringProperties.MinTime))
                    return 0;

                double value = _rpmFilteringProperties.MinTime;
                return FloatingPoint.ConvertStringToDouble(FloatingPointString.Format((float)value, 2));
            }
            set
            {
                // Values outside 0..StartTimeMaxValue are dropped silently, leaving the model
                // unchanged. StartTimeMaxValue is _maxTime as last updated by EndTimeMaxValue; it
                // is not recomputed here.
                if (value > StartTimeMaxValue || value < StartTimeMinValue)
                    return;

                _rpmFilteringProperties.MinTime = value;
            }
        }

        public double StartTimeMinValue => 0;

        public double StartTimeMaxValue => _maxTime;

        public double StopAt
        {
            get => _rpmFilteringProperties.XMax;
            set => _rpmFilteringProperties.XMax = value;
        }

        public double StopAtMinValue => 0;

        public double StopAtMaxValue => _maxValue;

        public double EndTime
        {
            get
            {
                // Clamps the shown end time to the largest signal end time. If MaxTime is NaN, the
                // comparison is false, max becomes NaN and the getter returns 1.
                var max = EndTimeMaxValue < _rpmFilteringProperties.MaxTime ? EndTimeMaxValue : _rpmFilteringProperties.MaxTime;
                if (double.IsNaN(max))
                    return 1;

                return FloatingPoint.ConvertStringToDouble(FloatingPointString.Format((float)max, 2));
            }
            set
            {
                // Reading EndTimeMaxValue here also refreshes _maxTime from the active page's
                // traces before the range check.
                if (value > EndTimeMaxValue || value < EndTimeMinValue)
                    return;

                _rpmFilteringProperties.MaxTime = value;
            }
        }

        public double EndTimeMinValue => 0;

        /// <summary>
        /// Side effect: raises _maxTime to the latest valid end time among the active page's
        /// traces. NaN, non-positive and null entries are ignored, and the value never drops, e.g.
        /// a stored 12 s stays 12 s after only an 8 s trace remains.
        /// </summary>
        public double EndTimeMaxValue
        {
            get
            {
                var activePage = _traceProvider?.ActivePage;
                if (activePage?.AvailableTraces != null && activePage.AvailableTraces.Count > 0)
                {
                    var tmptime = _maxTime;
                    bool isMaxTimeSet = false;

                    foreach (var signal in activePage.AvailableTraces)
                    {
                        if (signal != null && !double.IsNaN(signal.SignalEndTime) && signal.SignalEndTime > 0)
                        {
                            var time = signal.SignalEndTime;
                            tmptime = Math.Max(tmptime, time);
                            isMaxTimeSet = true;
                        }
                    }

                    if (isMaxTimeSet)
                        _maxTime = tmptime;
                }
                return _maxTime;
            }
        }
        #endregion StartEnd

        /// <summary>
        /// Radio-button pair with StepEnabled: only a true value switches the mode, and a false
        /// write is ignored because selecting the other button sets it.
        /// </summary>
        public bool OneOfNEnabled
        {
            get => _rpmFilteringProperties.SkippingType == FrameSkippingType.OneOfNFrames;
            set
            {
                if (value)
                    _rpmFilteringProperties.SkippingType = FrameSkippingType.OneOfNFrames;
            }
        }

        public bool StepEnabled
        {
            get => _rpmFilteringProperties.SkippingType == FrameSkippingType.StepInDegrees;
            set
            {
                if (value)
                    _rpmFilteringProperties.SkippingType = FrameSkippingType.StepInDegrees;
            }
        }

        public double RPMStep
        {
            get => _rpmFilteringProperties.Step;
            set
            {
                // Steps below 1 are dropped silently, leaving the previous step in place.
                if (value < 1)
                    return;

                _rpmFilteringProperties.Step = value;
            }
        }

        public int RPMOneOfNFactor
        {
            get => _rpmFilteringProperties.OneOfNFactor;
            set => _rpmFilteringProperties.OneOfNFactor = value;
        }

        /// <summary>
        /// Hands out a new read-only wrapper on each read, over the one cached collection.
        /// </summary>
        public ReadOnlyObservableCollection<TraceSelectionViewModel.ChannelViewModel> AvailableTraces
        {
            get
            {
                if (_availableTraces == null)
                    _availableTraces = new TraceSelectionViewModel.ChannelsCollection(_traceProvider.AvailableTraces);

                return new ReadOnlyObservableCollection<TraceSelectionViewModel.ChannelViewModel>(_availableTraces);
            }
        }

        public TraceSelectionViewModel.ChannelViewModel ReferenceSignal
        {
            get
            {
                // With no reference or no loaded channels, an empty channel view model is returned
                // instead of null. This getter does not build the channel list itself, so it
                // depends on AvailableTraces having been read first.
                if (_rpmFilteringProperties.ReferencePoolEntry == null || _availableTraces == null || _availableTraces.Count == 0)
                    return new TraceSelectionViewModel.ChannelViewModel(null);

                // Matches channels to the reference by pool entry name. Returns null when no
                // channel matches.
                return _availableTraces.FirstOrDefault(trace => trace?.Channel.PoolEntry == _rpmFilteringProperties?.ReferencePoolEntry.Name);
            }
            set
            {
                // A null selection leaves the stored reference unchanged.
                if (value == null)
                    return;

                _rpmFilteringProperties.ReferencePoolEntry = (DataSrc.Core.Interfaces.IPoolEntryEx)DataSrc.Core.PoolEntryEx.GetPoolEntry(value.Channel.PoolEntry);
            }
        }
    }
}
