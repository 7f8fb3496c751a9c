/*
 * Adapts one timebase group model for data binding, exposing its sample-rate lists, its current
 * normal and reduced rates, its two rate-storage flags as booleans, and visibilities for the group
 * and for the second rate. The constructor subscribes to group property changes, acquisition-setup
 * changes, sample-rate collection changes and, when the model supports them, data errors. Each
 * handler turns a model change into notifications for the view-model properties that depend on it.
 * DisposeInternal removes the same subscriptions and disposes the cached rate collections. Two
 * instances are equal when their names match.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.ViewModels;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>
    /// The <see cref="AcquisitionStateViewModel"/> for the <see cref="ITimebaseGroup"/> model
    /// </summary>
    public class TimebaseGroupViewModel : AcquisitionStateViewModel
    {
        /// <summary>
        /// Both rate wrappers stay null until the SampleRates or ReducedSampleRates getter first
        /// runs, and are disposed in DisposeInternal.
        /// </summary>
        private SampleRatesCollection _fastRates;
        private SampleRatesCollection _slowRates;
        private object _fastLock = new object();
        private object _slowLock = new object();
        private ITimebaseGroup _timebaseGroup;
        private IAcquisitionSystem _acquisitionSystem;
        private bool _acquisitionIdle;
        private INotifyDataErrorInfo _errorInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimebaseGroupViewModel"/> class
        /// </summary>
        /// <param name="timebaseGroup">The <see cref="ITimebaseGroup"/> model</param>
        /// <param name="acquisitionSystem">The <see cref="IAcquisitionSystem"/></param>
        public TimebaseGroupViewModel(ITimebaseGroup timebaseGroup, IAcquisitionSystem acquisitionSystem) : base(
            acquisitionSystem)
        {
            _timebaseGroup = timebaseGroup;
            _acquisitionSystem = acquisitionSystem;
            _acquisitionIdle = _acquisitionSystem.AcquisitionState == CtrlAcquisitionState.Idle;
            _timebaseGroup.HookPropertyChanged(OnTimebaseGroupChanged);
            acquisitionSystem.AcquisitionSetup.HookPropertyChanged(OnAcquisitionSetupChanged);
            // Subscribing to the model's sample-rate collection keeps VisibilityGroup current,
            // because that value depends on the collection's count; without a collection no
            // subscription is made.
            INotifyCollectionChanged sampleRates = _timebaseGroup?.SampleRates;
            if (sampleRates != null)
            {
                sampleRates.CollectionChanged += SampleRateCollectionChanged;
            }

            // A model that does not implement INotifyDataErrorInfo leaves this null, so no error
            // forwarding is set up.
            _errorInfo = _timebaseGroup as INotifyDataErrorInfo;
            if (_errorInfo != null)
            {
                _errorInfo.HookDataErrorChanged(OnErrorChanged);
                // Copies the errors already present at construction, so a bound view shows them
                // before any ErrorsChanged event arrives.
                SetErrors(nameof(ITimebaseGroup.ReducedSampleRate),
                          _errorInfo.GetErrors(nameof(ITimebaseGroup.ReducedSampleRate)));
            }
        }

        /// <summary>
        /// Any add, remove or reset can move the count between zero and non-zero, which flips
        /// VisibilityGroup.
        /// </summary>
        private void SampleRateCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) =>
            NotifyPropertyChanged(nameof(VisibilityGroup));

        private void OnAcquisitionSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // VisibilitySecondRate is derived from DataStorageMode, so only that setup
                // property needs forwarding.
                case nameof(IAcquisitionSetup.DataStorageMode):
                    NotifyPropertyChanged(nameof(VisibilitySecondRate));
                    break;
            }
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Removes the same handlers the constructor attached, in matching form, so the
                // models no longer reference this view model.
                INotifyCollectionChanged sampleRates = _timebaseGroup?.SampleRates;
                if (sampleRates != null)
                {
                    sampleRates.CollectionChanged -= SampleRateCollectionChanged;
                }

                _acquisitionSystem.AcquisitionSetup.UnhookPropertyChanged(OnAcquisitionSetupChanged);
                _timebaseGroup.UnhookPropertyChanged(OnTimebaseGroupChanged);
                _errorInfo.UnhookDataErrorChanged(OnErrorChanged);
                ((IEnumerable)_fastRates).Dispose();
                ((IEnumerable)_slowRates).Dispose();
            }

            base.DisposeInternal(disposing);
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        protected override bool IsDataBindingUsed => true;

        private void OnTimebaseGroupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // These model property names equal the view-model property names, so the name is
                // forwarded unchanged.
                case nameof(ITimebaseGroup.Name):
                case nameof(ITimebaseGroup.SampleRate):
                    NotifyPropertyChanged(e.PropertyName);
                    break;
                case nameof(ITimebaseGroup.ReducedSampleRate):
                    NotifyPropertyChanged(e.PropertyName);
                    break;
                // RateStorageSelection holds both flags, and each boolean property reads one of
                // them, so both are raised on any change.
                case nameof(ITimebaseGroup.RateStorageSelection):
                    NotifyPropertyChanged(nameof(IsSampleRateSelected));
                    NotifyPropertyChanged(nameof(IsReducedRateSelected));
                    break;
            }
        }

        /// <summary>
        /// Equality uses only Name, so view models over two different groups with the same name
        /// compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is TimebaseGroupViewModel timebaseGroup))
            {
                return false;
            }

            return Name == timebaseGroup.Name;
        }

        public override int GetHashCode()
        {
            // Hashing only Name keeps the hash consistent with Equals; the default string comparer
            // returns 0 for a null name.
            return 539060726 + EqualityComparer<string>.Default.GetHashCode(Name);
        }

        private void OnErrorChanged(object sender, DataErrorsChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ITimebaseGroup.ReducedSampleRate):
                    // Republishes the model's errors under the same property name, which the view
                    // binds to.
                    SetErrors(nameof(ITimebaseGroup.ReducedSampleRate), _errorInfo.GetErrors(e.PropertyName));
                    break;
            }
        }

        /// <summary>
        /// The sample rates
        /// </summary>
        public ObservableCollection<SampleRate> SampleRates
        {
            get
            {
                // The wrapper is built from the model's collection on first read and then reused
                // on every later read.
                if (_fastRates == null)
                {
                    _fastRates = new SampleRatesCollection(_timebaseGroup.SampleRates);
                }

                return _fastRates;
            }
        }

        /// <summary>
        /// The reduced sample rates
        /// </summary>
        public ObservableCollection<SampleRate> ReducedSampleRates
        {
            get
            {
                if (_slowRates == null)
                {
                    _slowRates = new SampleRatesCollection(_timebaseGroup.ReducedSampleRates);
                }

                return _slowRates;
            }
        }

        /// <summary>
        /// The normal sample rate
        /// </summary>
        public SampleRate SampleRate
        {
            // Each read wraps the model's current rate in a new SampleRate object.
            get => new SampleRate(_timebaseGroup.SampleRate);
            set
            {
                // A null value, such as a cleared selection in the view, is ignored and the model
                // keeps its rate.
                if (value == null)
                {
                    return;
                }

                // The model is written only when the rate differs, so re-selecting the current
                // rate causes no model change.
                if (_timebaseGroup.SampleRate != value.Rate)
                {
                    _timebaseGroup.SampleRate = value.Rate;
                }
            }
        }

        /// <summary>
        /// The reduced sample rate
        /// </summary>
        public SampleRate ReducedSampleRate
        {
            get => new SampleRate(_timebaseGroup.ReducedSampleRate);
            set
            {
                if (value == null)
                {
                    return;
                }

                if (_timebaseGroup.ReducedSampleRate != value.Rate)
                {
                    _timebaseGroup.ReducedSampleRate = value.Rate;
                }
            }
        }

        /// <summary>
        /// The displayed group name
        /// </summary>
        public string Name => _timebaseGroup.Name;

        /// <summary>
        /// Whether or not the sample rate is selected
        /// </summary>
        public bool IsSampleRateSelected
        {
            // True whenever the useSampleRate bit is set, whatever other bits are present.
            get => _timebaseGroup.RateStorageSelection.HasFlag(CtrlRateStorageSelection.useSampleRate);
            set
            {
                if (value)
                {
                    // OR sets only this bit and keeps the others; for example, starting with only
                    // useReducedSampleRate set, true gives both flags.
                    _timebaseGroup.RateStorageSelection |= CtrlRateStorageSelection.useSampleRate;
                }
                else
                {
                    // AND with the complement clears only this bit; starting with both flags,
                    // false leaves only useReducedSampleRate.
                    _timebaseGroup.RateStorageSelection &= ~CtrlRateStorageSelection.useSampleRate;
                }
            }
        }

        /// <summary>
        /// Whether or not the reduced sample rate is selected
        /// </summary>
        public bool IsReducedRateSelected
        {
            // Same bit test as IsSampleRateSelected, but on the useReducedSampleRate bit.
            get => _timebaseGroup.RateStorageSelection.HasFlag(CtrlRateStorageSelection.useReducedSampleRate);
            set
            {
                if (value)
                {
                    // Sets only the reduced-rate bit, so the normal-rate selection is unchanged.
                    _timebaseGroup.RateStorageSelection |= CtrlRateStorageSelection.useReducedSampleRate;
                }
                else
                {
                    // Clears only the reduced-rate bit; if it was the only bit set, the selection
                    // becomes the empty flag value.
                    _timebaseGroup.RateStorageSelection &= ~CtrlRateStorageSelection.useReducedSampleRate;
                }
            }
        }

        /// <summary>
        /// The visibility of this group
        /// </summary>
        public Visibility VisibilityGroup =>
            _timebaseGroup?.SampleRates?.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// The <see cref="Visibility"/> of the reduced sample rate, depending on the <see cref="IAcquisitionSetup.DataStorageMode"/>
        /// </summary>
        public Visibility VisibilitySecondRate =>
            _acquisitionSystem.AcquisitionSetup.DataStorageMode == CtrlDataStorageMode.AcquisitionManualStore
                ? Visibility.Visible
                : Visibility.Collapsed;
    }
}
