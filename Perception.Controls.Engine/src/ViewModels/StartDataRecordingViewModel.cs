/*
 * Binds the start-of-recording options (storage mode, pretrigger and cycle mode) to an acquisition
 * setup and its cycle-mode setup, in both directions. Setters write user choices into the setup
 * objects. Change handlers hooked on the setup, its capabilities, its error info and its
 * cycle-mode setup copy values back and raise change notifications for the bindings that depend on
 * them. The storage-mode radio flags are all derived from the setup's DataStorageMode plus the
 * local cycle flag, and choosing cycle mode forces FastSlow. UpdateCycleModeSetup moves the
 * cycle-mode subscription whenever the setup replaces its cycle-mode object, and DisposeInternal
 * removes all four subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Perception.Controls.Engine.Commands;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.Core.Conversion;
using Perception.Core.Property;

namespace Perception.Controls.Engine.ViewModels {
    public class StartDataRecordingViewModel : AcquisitionStateViewModel {
        #region construction / destruction
        /// <summary>
        /// Builds an instance with no setup and no acquisition system, so every setup-backed field
        /// stays null.
        /// </summary>
        private StartDataRecordingViewModel() : base(null) {
        }

        public StartDataRecordingViewModel(IAcquisitionSetup setup, IAcquisitionSystem acquisitionSystem = null)
          : base(acquisitionSystem) {
          _setup = setup;
          // Stays null when the setup does not implement INotifyDataErrorInfo, in which case error
          // forwarding is skipped entirely.
          _errorInfo = _setup as INotifyDataErrorInfo;
          _capas = _setup?.Capabilities;
          _cycleModeSetup = _setup?.CycleModeSetup;

          Perception.Core.Property.PropertyChanged.HookPropertyChanged<ICapabilitiesCollection>(_capas, OnCapabilityChanged);
          Perception.Core.Property.PropertyChanged.HookPropertyChanged<IAcquisitionSetup>(_setup, OnPropertyChanged);

          if (_errorInfo != null) {
            PropertyChangedErrorInfo.HookDataErrorChanged<INotifyDataErrorInfo>(_errorInfo, OnErrorChanged);
            // Seeds the current pretrigger errors under the view model's "PreTrigger" name so the
            // bound field shows them before any change event arrives.
            SetErrors("PreTrigger", _errorInfo.GetErrors(nameof(_setup.PreTriggerInSeconds)));
          }

          // Unhooks the cycle setup read above and hooks it again, then copies its provider, count
          // and cycle flag into this view model.
          UpdateCycleModeSetup();
        }
        #endregion

        #region destruction
        /// <summary>
        /// Unhooks the current _cycleModeSetup, which UpdateCycleModeSetup keeps in step with the
        /// one actually hooked.
        /// </summary>
        protected override void DisposeInternal(bool disposing) {
          if (disposing) {
            Perception.Core.Property.PropertyChanged.UnhookPropertyChanged<ICapabilitiesCollection>(_capas, OnCapabilityChanged);
            Perception.Core.Property.PropertyChanged.UnhookPropertyChanged<IAcquisitionSetup>(_setup, OnPropertyChanged);
            PropertyChangedErrorInfo.UnhookDataErrorChanged<INotifyDataErrorInfo>(_errorInfo, OnErrorChanged);
            Perception.Core.Property.PropertyChanged.UnhookPropertyChanged<ICycleModeSetup>(_cycleModeSetup, OnCycleModeDataChanged);
          }

          base.DisposeInternal(disposing);
        }
        #endregion
        #region public properties (data bindings)
        public ICommand ExplainStorageModesCommand {
          get {
            // Each read returns a new command instance.
            return new ExplainStorageModesCommand();
          }
        }
        #endregion

        #region private eventhandling
        /// <summary>
        /// Only PreTriggerInSeconds errors are forwarded, renamed to the view model's PreTrigger
        /// property.
        /// </summary>
        private void OnErrorChanged(object sender, DataErrorsChangedEventArgs e) {
          switch (e.PropertyName) {
          case nameof(_setup.PreTriggerInSeconds):
            SetErrors("PreTrigger", _errorInfo.GetErrors(e.PropertyName));
            break;
          }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
          switch (e.PropertyName) {
          case nameof(_setup.CycleModeSetup): {
              UpdateCycleModeSetup();
              return;
            }
          case nameof(_setup.DataStorageMode):
            // Cycle mode only exists together with FastSlow, so a switch to Continuous or Slow
            // ends it. For example, with cycle mode on and the setup changed to Slow, IsCycleMode
            // becomes false and that false is written into the cycle setup.
            if (IsCycleMode) {
              if (_setup.DataStorageMode == CtrlDataStorageMode.Continuous || _setup.DataStorageMode == CtrlDataStorageMode.Slow) {
                IsCycleMode = false;
              }
            }
            NotifyStorageModes();
            break;

          case nameof(_setup.PreTriggerInSeconds):
            NotifyPropertyChanged("PreTrigger");
            break;
          }
        }

        private void UpdateCycleModeSetup() {
          // Unhooking before the field is replaced stops events from a discarded cycle setup from
          // reaching this view model.
          Perception.Core.Property.PropertyChanged.UnhookPropertyChanged<ICycleModeSetup>(_cycleModeSetup, OnCycleModeDataChanged);
          _cycleModeSetup = _setup?.CycleModeSetup;
          Perception.Core.Property.PropertyChanged.HookPropertyChanged<ICycleModeSetup>(_cycleModeSetup, OnCycleModeDataChanged);
          if (_cycleModeSetup != null) {
            // The provider list is rebuilt before the selected provider is assigned.
            SetCycleProviders();
            CycleProvider = _cycleModeSetup.CycleProvider;
            NrOfCycles = _cycleModeSetup.AcquisitionNrOfCycles;
            // Cycle mode follows the flag of the new setup.
            IsCycleMode = _cycleModeSetup.UseAcquisitionCycleSetup;
            NotifyStorageModes();
          } else {
            // Without a cycle setup, UpdateCycleMode returns early, so only the local flag is
            // cleared.
            IsCycleMode = false;
            NotifyStorageModes();
          }

          NotifyPropertyChanged(nameof(CycleTriggersVisibility));
        }

        /// <summary>
        /// All three enabled flags include IsAcquisitionIdle, so they are re-evaluated whenever it
        /// changes.
        /// </summary>
        protected override void AcquisitionIdleChanged() {
          NotifyPropertyChanged(nameof(IsEnabledDataStorageMode));
          NotifyPropertyChanged(nameof(IsEnabledPretrigger));
          NotifyPropertyChanged(nameof(IsEnabledCycleMode));
          base.AcquisitionIdleChanged();
        }

        /// <summary>
        /// Capability entries are keyed by setup property names and map onto the matching enabled
        /// flags.
        /// </summary>
        private void OnCapabilityChanged(object sender, PropertyChangedEventArgs e) {
          switch (e.PropertyName) {
          case nameof(_setup.DataStorageMode):
            NotifyPropertyChanged(nameof(IsEnabledDataStorageMode));
            break;
          case nameof(_setup.PreTriggerInSeconds):
            NotifyPropertyChanged(nameof(IsEnabledPretrigger));
            break;
          }
        }

        /// <summary>
        /// Mirrors cycle-setup changes into local properties. Those setters write back only when
        /// the value differs, so the echo ends after one round.
        /// </summary>
        private void OnCycleModeDataChanged(object sender, PropertyChangedEventArgs e) {
          switch (e.PropertyName) {
          case nameof(_cycleModeSetup.AvailableCycleProviders):
            SetCycleProviders();
            break;
          case nameof(_cycleModeSetup.CycleProvider):
            CycleProvider = _cycleModeSetup.CycleProvider;
            break;
          case nameof(_cycleModeSetup.UseAcquisitionCycleSetup):
            IsCycleMode = _cycleModeSetup.UseAcquisitionCycleSetup;
            NotifyStorageModes();
            break;
          case nameof(_cycleModeSetup.AcquisitionNrOfCycles):
            NrOfCycles = _cycleModeSetup.AcquisitionNrOfCycles;
            break;
          case nameof(_cycleModeSetup.CycleSetupAvailable):
            // Losing availability forces cycle mode off and hides the cycle controls.
            if (!_cycleModeSetup.CycleSetupAvailable) {
              IsCycleMode = false;
            }
            NotifyPropertyChanged(nameof(CycleTriggersVisibility));
            break;
          }
        }

        /// <summary>
        /// Each storage-mode flag and the pretrigger state depend on both DataStorageMode and
        /// IsCycleMode, so they are raised together.
        /// </summary>
        private void NotifyStorageModes() {
          NotifyPropertyChanged(nameof(IsContinousMode));
          NotifyPropertyChanged(nameof(IsDualMode));
          NotifyPropertyChanged(nameof(IsSlowSweepMode));
          NotifyPropertyChanged(nameof(IsCycleMode));
          NotifyPropertyChanged(nameof(PreTriggerVisibility));
          NotifyPropertyChanged(nameof(IsEnabledPretrigger));
        }

        private void SetCycleProviders() {
          if (_cycleModeSetup == null) return;
          // The "none" entry always comes first. Providers {A, B} give [none, A, B], and a null
          // list gives [none].
          List<string> providers = new List<string>() { Perception.Controls.Engine.Properties.Resources.IDS_NONE };
          if (_cycleModeSetup.AvailableCycleProviders != null) {
            providers.AddRange(_cycleModeSetup.AvailableCycleProviders);
          }

          // A fresh list on every call means the reference check in the CycleProviders setter
          // always raises a change.
          CycleProviders = providers;
        }
        #endregion

        #region private properties
        private CtrlDataStorageMode DataStorageMode {
          get {
            // Without a setup the mode reads as Continuous, and writes are ignored.
            return _setup != null ? _setup.DataStorageMode : CtrlDataStorageMode.Continuous;
          }
          set {
            if (_setup == null) return;
            if (_setup.DataStorageMode != value) {
              _setup.DataStorageMode = value;
              // Pretrigger availability depends on the mode, so it is refreshed only when the mode
              // actually changes.
              NotifyPropertyChanged("IsEnabledPretrigger");
            }
          }
        }
        #endregion

        #region public properties (data bindings)
        public bool IsEnabledDataStorageMode {
          get {
            return IsAcquisitionIdle && IsCapabilityEnabled(_capas, nameof(_setup.DataStorageMode));
          }
        }

        public bool IsEnabledPretrigger {
          get {
            // Pretrigger is editable only when idle, when the capability allows it, in a
            // non-Continuous mode, and outside cycle mode.
            return IsAcquisitionIdle && IsCapabilityEnabled(_capas, nameof(_setup.PreTriggerInSeconds)) && DataStorageMode != CtrlDataStorageMode.Continuous && !IsCycleMode;
          }
        }

        /// <summary>
        /// The getters are mutually exclusive because each needs a distinct mode and no cycle mode.
        /// The setters ignore false, so only the radio being checked acts, and it also clears cycle
        /// mode.
        /// </summary>
        public bool IsContinousMode {
          get {
            return DataStorageMode == CtrlDataStorageMode.Continuous && !IsCycleMode;
          }
          set {
            if (value) {
              DataStorageMode = CtrlDataStorageMode.Continuous;
              IsCycleMode = false;
            }
          }
        }

        public bool IsDualMode {
          get {
            return DataStorageMode == CtrlDataStorageMode.FastSlow && !IsCycleMode;
          }
          set {
            if (value) {
              DataStorageMode = CtrlDataStorageMode.FastSlow;
              IsCycleMode = false;
            }
          }
        }
        public bool IsSlowSweepMode {
          get {
            return DataStorageMode == CtrlDataStorageMode.Slow && !IsCycleMode;
          }
          set {
            if (value) {
              DataStorageMode = CtrlDataStorageMode.Slow;
              // Slow mode switches the post-trigger mode to PrePostUntilPostEnd unless it is
              // already PrePostImmediate.
              if (_setup != null && _setup.PostTriggerMode != CtrlPostTriggerMode.PrePostImmediate) {
                _setup.PostTriggerMode = CtrlPostTriggerMode.PrePostUntilPostEnd;
              }
              IsCycleMode = false;
            }
          }
        }
        /// <summary>
        /// Setting true first forces FastSlow, so IsDualMode then reads false while IsCycleMode
        /// reads true. The setter raises only IsEnabledCycleMode, and callers such as the handlers
        /// above follow it with NotifyStorageModes.
        /// </summary>
        public bool IsCycleMode {
          get {
            return _isCycleMode;
          }
          set {
            if (value) {
              DataStorageMode = CtrlDataStorageMode.FastSlow;
            }
            _isCycleMode = value;
            UpdateCycleMode(value);
            NotifyPropertyChanged(nameof(IsEnabledCycleMode));
          }
        }
        private bool _isCycleMode;

        public bool IsEnabledCycleMode {
          get {
            return IsAcquisitionIdle && IsCycleMode;
          }
        }

        /// <summary>
        /// Hidden keeps the control's layout space, unlike Collapsed.
        /// </summary>
        public Visibility PreTriggerVisibility {
          get {
            return DataStorageMode != CtrlDataStorageMode.Continuous ? Visibility.Visible : Visibility.Hidden;
          }
        }

        public string PreTrigger {
          get {
            return FloatingPoint.ConvertDoubleToString(_setup.PreTriggerInSeconds, 4, "s");
          }
          // Text that converts to NaN is rejected. Raising PreTrigger makes the binding reread the
          // last stored value, while a valid value raises PreTrigger through OnPropertyChanged
          // once the setup reports it.
          set {
            double tmp = FloatingPoint.ConvertStringToDouble(value);
            if (!Double.IsNaN(tmp)) {
              _setup.PreTriggerInSeconds = tmp;
            } else {
              NotifyPropertyChanged("PreTrigger");
            }
          }
        }

        public Visibility CycleTriggersVisibility {
          get {
            if (_cycleModeSetup == null) return Visibility.Collapsed;
            if (!_cycleModeSetup.CycleSetupAvailable) return Visibility.Collapsed;

            return Visibility.Visible;
          }
        }

        public int NrOfCycles {
          get {
            return _nrOfCycles;
          }
          set {
            if (_nrOfCycles == value) return;
            _nrOfCycles = value;
            NotifyPropertyChanged();
            if (_cycleModeSetup != null) {
              _cycleModeSetup.AcquisitionNrOfCycles = value;
            }
          }
        }
        /// <summary>
        /// Holds 3 until a cycle setup supplies its own count.
        /// </summary>
        private int _nrOfCycles = 3;

        /// <summary>
        /// A null or empty provider is shown as the "none" text. Assigning that text stores null,
        /// so choosing "none" clears the provider in the cycle setup.
        /// </summary>
        public string CycleProvider {
          get {
            if (!String.IsNullOrEmpty(_cycleProvider)) return _cycleProvider;
            return Perception.Controls.Engine.Properties.Resources.IDS_NONE;
          }
          set {
            if (value == Perception.Controls.Engine.Properties.Resources.IDS_NONE) value = null;
            if (_cycleProvider == value) return;
            _cycleProvider = value;
            NotifyPropertyChanged();
            if (_cycleModeSetup != null) {
              _cycleModeSetup.CycleProvider = value;
            }
          }
        }
        private string _cycleProvider;

        public List<string> CycleProviders {
          get {
            return _cycleProviders;
          }
          set {
            if (_cycleProviders == value) return;
            _cycleProviders = value;
            NotifyPropertyChanged();
          }
        }
        private List<string> _cycleProviders;
        #endregion

        #region private members
        private void UpdateCycleMode(bool value) {
          if (_cycleModeSetup == null) return;
          // The write runs on the calling thread and only when the flag differs, so the change
          // event it raises does not write the same value back again.
          if (_cycleModeSetup.UseAcquisitionCycleSetup != value) {
            _cycleModeSetup.UseAcquisitionCycleSetup = value;
          }
        }
        #endregion

        #region private fields
        private IAcquisitionSetup _setup;
        private INotifyDataErrorInfo _errorInfo;
        private ICapabilitiesCollection _capas;
        private ICycleModeSetup _cycleModeSetup;
        #endregion
    }
}
