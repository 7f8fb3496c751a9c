using System.ComponentModel;
using Perception.Controls.Generic.ViewModels;
using Perception.Core.Conversion;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.ViewModels;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>
    /// The view model for the <see cref="IAcquisitionSetup"/> model
    /// </summary>
    public class StopDataRecordingViewModel : AcquisitionStateViewModel
    {
        private IAcquisitionSetup _setup;
        private INotifyDataErrorInfo _errorInfo;
        private ICycleModeSetup _cycleModeSetup;
        /// <summary>
        /// Static, so every instance shares it: it keeps the last mode other than Off, which "end
        /// of posttrigger" restores. It starts as Immediately until a non-Off mode is seen.
        /// </summary>
        private static CtrlPostTriggerMode _nonOffMode = CtrlPostTriggerMode.Immediately;

        /// <summary>
        /// Passes a null acquisition system to the base and sets no setup.
        /// </summary>
        private StopDataRecordingViewModel()
            : base(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StopDataRecordingViewModel"/> class
        /// </summary>
        /// <param name="setup">The model to initialize the view model with</param>
        /// <param name="acquisitionSystem">The model to hook into changed events</param>
        public StopDataRecordingViewModel(IAcquisitionSetup setup, IAcquisitionSystem acquisitionSystem)
            : base(acquisitionSystem)
        {
            _setup = setup;
            // Stays null when the setup does not implement INotifyDataErrorInfo; then no
            // validation errors are mirrored.
            _errorInfo = _setup as INotifyDataErrorInfo;
            _cycleModeSetup = _setup?.CycleModeSetup;
            if (_setup != null)
            {
                // Off is never stored here, so restoring from this field always yields a real
                // post-trigger mode.
                if (_setup.PostTriggerMode != CtrlPostTriggerMode.Off)
                {
                    _nonOffMode = _setup.PostTriggerMode;
                }

                _setup.HookPropertyChanged(OnPropertyChanged);
            }

            if (_errorInfo != null)
            {
                _errorInfo.HookDataErrorChanged(OnErrorChanged);
                // The model's errors for PostTriggerInSeconds are republished under the view model
                // name "PostTrigger", the bound property. Reading them here picks up errors
                // already present, because the event only reports later changes.
                SetErrors("PostTrigger", _errorInfo.GetErrors(nameof(IAcquisitionSetup.PostTriggerInSeconds)));
            }

            // Attaches the cycle mode handler and refreshes CycleTriggersVisibility.
            UpdateCycleModeSetup();
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _setup.UnhookPropertyChanged(OnPropertyChanged);
                _errorInfo.UnhookDataErrorChanged(OnErrorChanged);
                _cycleModeSetup.UnhookPropertyChanged(OnCycleModeDataChanged);
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Whether or not the recording stops upon acquisition stop
        /// </summary>
        public bool IsStopAcquisition
        {
            // True for mode Off, and also for storage mode Acquisition whatever the post-trigger
            // mode is. The other option getters test !IsStopAcquisition, so none of them reads
            // true while this does.
            get => _setup.PostTriggerMode == CtrlPostTriggerMode.Off ||
                   _setup.DataStorageMode == CtrlDataStorageMode.Acquisition;
            set
            {
                // Only a true write acts. Radio buttons also write false when deselected, and
                // ignoring that keeps the choice made by the newly checked button.
                if (value)
                {
                    _setup.PostTriggerMode = CtrlPostTriggerMode.Off;
                }
            }
        }

        /// <summary>
        /// Whether or not the acquisition waits until the post trigger dialog indicates that the measurement shall stop
        /// </summary>
        public bool IsEndOfPosttrigger
        {
            // True for any non-Off mode outside cycle mode while idle, so it can read true
            // together with Immediately, each trigger or stop trigger.
            get => IsAcquisitionIdle && !IsStopAcquisition && !IsAfterCycles;
            set
            {
                if (value)
                {
                    // Restores the last non-Off mode, or Immediately if none has been seen.
                    _setup.PostTriggerMode = _nonOffMode;
                }
            }
        }

        /// <summary>
        /// Whether or not the acquisition stops instantly
        /// </summary>
        public bool IsPosttriggerImmediate
        {
            get => !IsStopAcquisition && !IsAfterCycles &&
                   _setup.PostTriggerMode == CtrlPostTriggerMode.Immediately;
            set
            {
                if (value)
                {
                    _setup.PostTriggerMode = CtrlPostTriggerMode.Immediately;
                }
            }
        }

        /// <summary>
        /// Whether or not the acquisition saves the end of posttrigger until the next trigger occurs
        /// </summary>
        public bool IsPosttriggerEachTrigger
        {
            get => !IsStopAcquisition && !IsAfterCycles &&
                   _setup.PostTriggerMode == CtrlPostTriggerMode.AtEachTrigger;
            set
            {
                if (value)
                {
                    _setup.PostTriggerMode = CtrlPostTriggerMode.AtEachTrigger;
                }
            }
        }

        /// <summary>
        /// Whether or not the acquisition saves the end of posttrigger until the stop trigger occurs
        /// </summary>
        public bool IsPosttriggerStopTrigger
        {
            // Unlike the other options, this does not test IsAfterCycles.
            get => !IsStopAcquisition && _setup.PostTriggerMode == CtrlPostTriggerMode.AtStopTrigger;
            set
            {
                if (value)
                {
                    _setup.PostTriggerMode = CtrlPostTriggerMode.AtStopTrigger;
                }
            }
        }

        /// <summary>
        /// Whether or not the acquisition continues after a certain number of cycles
        /// </summary>
        public bool IsAfterCycles => _cycleModeSetup?.UseAcquisitionCycleSetup == true;

        /// <summary>
        /// The time after the trigger the acquisition shall last. As string for data binding in XAML
        /// </summary>
        public string PostTrigger
        {
            // Four digits with unit "s".
            get => FloatingPoint.ConvertDoubleToString(_setup.PostTriggerInSeconds, 4, "s");
            set
            {
                // NaN marks text that could not be parsed, and then the model stays unchanged.
                var timeString = FloatingPoint.ConvertStringToDouble(value);
                if (!double.IsNaN(timeString))
                {
                    _setup.PostTriggerInSeconds = timeString;
                }
                else
                {
                    // Raising the change makes the binding read the getter again, so the text box
                    // reverts to the stored value instead of keeping the bad text.
                    NotifyPropertyChanged(nameof(PostTrigger));
                }
            }
        }

        /// <summary>
        /// Whether or not the acquisition selection of "until the end of the posttrigger" shall be enabled.
        /// </summary>
        public bool IsEnabledEndOfPosttrigger => _setup.DataStorageMode != CtrlDataStorageMode.Acquisition &&
                                                 _cycleModeSetup?.UseAcquisitionCycleSetup != true &&
                                                 IsAcquisitionIdle;

        /// <summary>
        /// Whether or not the acquisition selection of "instantly" shall be enabled.
        /// </summary>
        public bool IsEnabledImmediate => _cycleModeSetup?.UseAcquisitionCycleSetup != true &&
                                          IsEnabledEndOfPosttrigger &&
                                          IsAcquisitionIdle &&
                                          _setup.PostTriggerMode != CtrlPostTriggerMode.Off;

        /// <summary>
        /// Whether or not the acquisition selection of "upon acquisition stop" shall be enabled.
        /// </summary>
        public bool IsEnabledStopAcquisition =>
            _setup.DataStorageMode == CtrlDataStorageMode.Acquisition && IsAcquisitionIdle;

        /// <summary>
        /// Whether or not the acquisition selection of "until the stop trigger" shall be enabled.
        /// </summary>
        public bool IsEnabledStopTrigger
        {
            get
            {
                if (_cycleModeSetup?.UseAcquisitionCycleSetup == true)
                {
                    return false;
                }

                // Only manual store enables this option, and only while idle; every other storage
                // mode disables it.
                return _setup.DataStorageMode switch
                {
                    CtrlDataStorageMode.Acquisition => false,
                    CtrlDataStorageMode.AcquisitionAutoStore => false,
                    CtrlDataStorageMode.AcquisitionManualStore => IsAcquisitionIdle,
                    _ => false
                };
            }
        }

        /// <summary>
        /// Whether or not the acquisition selection of "at each trigger" shall be enabled.
        /// </summary>
        public bool IsEnabledEachTrigger
        {
            get
            {
                if (_cycleModeSetup?.UseAcquisitionCycleSetup == true)
                {
                    return false;
                }

                return _setup.DataStorageMode switch
                {
                    CtrlDataStorageMode.Acquisition => false,
                    CtrlDataStorageMode.AcquisitionAutoStore => false,
                    CtrlDataStorageMode.AcquisitionManualStore => IsAcquisitionIdle,
                    _ => false
                };
            }
        }

        /// <summary>
        /// Whether or not the acquisition selection of "after certain amount of cycles" shall be enabled.
        /// </summary>
        public bool IsEnabledAfterCycles =>
            _cycleModeSetup?.UseAcquisitionCycleSetup == true && IsAcquisitionIdle;

        /// <summary>
        /// Visibility of the cycle triggers
        /// </summary>
        public System.Windows.Visibility CycleTriggersVisibility
        {
            get
            {
                if (_cycleModeSetup == null)
                {
                    return System.Windows.Visibility.Collapsed;
                }

                if (!_cycleModeSetup.CycleSetupAvailable)
                {
                    return System.Windows.Visibility.Collapsed;
                }

                return System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// The cycle setup's flags feed every option getter, so a cycle mode switch refreshes all
        /// of them.
        /// </summary>
        private void OnCycleModeDataChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ICycleModeSetup.UseAcquisitionCycleSetup):
                    NotifyPostTrigger();
                    NotifyPropertyChanged(nameof(IsAfterCycles));
                    NotifyPropertyChanged(nameof(IsEnabledAfterCycles));
                    break;
                case nameof(ICycleModeSetup.CycleSetupAvailable):
                    NotifyPropertyChanged(nameof(CycleTriggersVisibility));
                    break;
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IAcquisitionSetup.CycleModeSetup):
                    UpdateCycleModeSetup();
                    break;
                case nameof(IAcquisitionSetup.DataStorageMode):
                    // Manual store is the only mode in which stop trigger and each trigger can be
                    // enabled. Restoring a non-Off mode there moves the selection off "upon
                    // acquisition stop", and the model then raises its own PostTriggerMode change.
                    if (_setup.DataStorageMode == CtrlDataStorageMode.AcquisitionManualStore)
                    {
                        _setup.PostTriggerMode = _nonOffMode;
                    }

                    NotifyPropertyChanged(nameof(IsEnabledStopAcquisition));
                    NotifyPropertyChanged(nameof(IsStopAcquisition));
                    NotifyPostTrigger();
                    NotifyPropertyChanged(nameof(IsAfterCycles));
                    NotifyPropertyChanged(nameof(IsEnabledAfterCycles));
                    break;
                case nameof(IAcquisitionSetup.PostTriggerMode):
                    // Tracks the last non-Off mode for later restoring.
                    if (_setup.PostTriggerMode != CtrlPostTriggerMode.Off)
                    {
                        _nonOffMode = _setup.PostTriggerMode;
                    }

                    NotifyPostTrigger();
                    break;
                case nameof(IAcquisitionSetup.PostTriggerInSeconds):
                    NotifyPropertyChanged(nameof(PostTrigger));
                    break;
            }
        }

        private void UpdateCycleModeSetup()
        {
            // The old setup is unhooked before it is replaced, so its later changes no longer
            // reach this view model.
            _cycleModeSetup.UnhookPropertyChanged(OnCycleModeDataChanged);
            _cycleModeSetup = _setup?.CycleModeSetup;
            _cycleModeSetup.HookPropertyChanged(OnCycleModeDataChanged);
            NotifyPropertyChanged(nameof(CycleTriggersVisibility));
        }

        private void OnErrorChanged(object sender, DataErrorsChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IAcquisitionSetup.PostTriggerInSeconds):
                    SetErrors("PostTrigger", _errorInfo.GetErrors(e.PropertyName));
                    break;
            }
        }

        /// <summary>
        /// Idle state takes part in every enabled getter and in IsEndOfPosttrigger, so they are all
        /// refreshed.
        /// </summary>
        protected override void AcquisitionIdleChanged()
        {
            NotifyPostTrigger();
            NotifyPropertyChanged(nameof(IsEnabledStopAcquisition));
            base.AcquisitionIdleChanged();
        }

        /// <summary>
        /// Raises every post-trigger dependent property, because any option's value or enabled
        /// state can depend on each model change.
        /// </summary>
        private void NotifyPostTrigger()
        {
            NotifyPropertyChanged(nameof(PostTrigger));
            NotifyPropertyChanged(nameof(IsEndOfPosttrigger));
            NotifyPropertyChanged(nameof(IsEnabledEndOfPosttrigger));
            NotifyPropertyChanged(nameof(IsPosttriggerEachTrigger));
            NotifyPropertyChanged(nameof(IsPosttriggerImmediate));
            NotifyPropertyChanged(nameof(IsPosttriggerStopTrigger));
            NotifyPropertyChanged(nameof(IsEnabledEachTrigger));
            NotifyPropertyChanged(nameof(IsEnabledStopTrigger));
            NotifyPropertyChanged(nameof(IsEnabledImmediate));
        }
    }
}
