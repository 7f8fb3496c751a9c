using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.Core.Property;
using Perception.Core.Binding;
using Perception.Core.Attributes;
using Perception.Controls.Engine.Dialogs;
using Perception.Controls.Generic.Helpers;
namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>
    /// Builds and owns the sub-view models of the acquisition setup cockpit. It also watches the
    /// acquisition state and trigger capabilities, so command states and CAN panel visibility stay
    /// current.
    /// </summary>
    [CSIExclude]
    public class AcquisitionSetupCockpitViewModel : PropertyChanged, IAcquisitionSetupCockpitViewModel
    {
        #region fields
        private IAcquisitionSetup _setup;
        private IAcquisitionSystem _acquisitionSystem;
        private IAcquisitionTriggerSetup _triggerSetup;
        private ICapabilitiesCollection _triggerCapas;
        private ICommand _commandFunctionalIO;
        private ICommand _commandCANAcqCtrl;
        private ICycleModeSetup _cycleModeSetup;
        #endregion

        #region c'tor and d'tor
        /// <summary>
        /// Default constructor for cockpit viewmodel
        /// </summary>
        [Obsolete("Just for designer", true)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        internal AcquisitionSetupCockpitViewModel() : this(null, null) { }

        /// <summary>
        /// array of subviews
        /// </summary>
        private List<PropertyChanged> _subViews = new List<PropertyChanged>();
        /// <summary>
        /// Default constructor for cockpit viewmodel
        /// </summary>
        [CSIExclude]
        public AcquisitionSetupCockpitViewModel(IAcquisitionSetup setup, IAcquisitionSystem acquisitionSystem)
        {
            // A null setup, which the designer constructor passes, is replaced by a DummySetup.
            // From here on _setup is never null, so _setup.RecordingSetup below cannot throw for
            // that reason.
            _setup = setup ?? new DummySetup();
            // Trigger setup and its capabilities may still be null.
            // VisibilityCANAcquisitionControl then reports Collapsed.
            _triggerSetup = _setup?.TriggerSetup;
            _triggerCapas = _triggerSetup?.Capabilities;
            _cycleModeSetup = _setup?.CycleModeSetup;
            _acquisitionSystem = acquisitionSystem;

            // Both hooks are removed again in DisposeInternal. Any new hook needs a matching
            // unhook there.
            HookPropertyChanged<ICapabilitiesCollection>(_triggerCapas, OnTriggerCapabilitiesChanged);
            HookPropertyChanged<IAcquisitionSystem>(_acquisitionSystem, OnAcquisitionSystemPropertyChanged);

            // Every sub-view added to _subViews is disposed together with this instance.
            StartDataRecording = new StartDataRecordingViewModel(_setup, acquisitionSystem);
            _subViews.Add(StartDataRecording);
            StopDataRecording = new StopDataRecordingViewModel(_setup, acquisitionSystem);
            _subViews.Add(StopDataRecording);
            // StartTrigger gets this instance as its parent. The property is typed object, so the
            // "as" cast adds null if it is not a PropertyChanged, and the dispose loop skips null
            // entries.
            StartTrigger = new StartTriggerViewModel(_setup, _acquisitionSystem, this);
            _subViews.Add(StartTrigger as PropertyChanged);
            StopAcquisition = new StopAcquisitionViewModel(_setup, _acquisitionSystem);
            _subViews.Add(StopAcquisition);
            DataStorageSelection = new DataStorageSelectionViewModel(_setup, _acquisitionSystem);
            _subViews.Add(DataStorageSelection);

            TriggerArm = new EventInViewModel(_setup, _acquisitionSystem);
            _subViews.Add(TriggerArm);
            EventOut = new EventOutViewModel(_setup, _acquisitionSystem);
            _subViews.Add(EventOut);

            GraphicalOverview = new GraphicalAcquisitionSetupViewModel(_setup, _acquisitionSystem);
            _subViews.Add(GraphicalOverview);

            RecordingSettings = new RecordingSettingsViewModel(_setup.RecordingSetup, _acquisitionSystem);
            _subViews.Add(RecordingSettings);

            // Not added to _subViews, so DisposeInternal does not dispose it.
            AutomationSettings = new AutomationSetupViewModel();

            // Exposed unchanged through CommandCanAcqCtrl. Whether its editor is shown depends on
            // VisibilityCANAcquisitionControl.
            _commandCANAcqCtrl = CommandProvider.GetCommand("settings://CANAcquisitionControl");
            
        }        

        /// <summary>
        /// called when hooked property has changed
        /// </summary>
        private void OnAcquisitionSystemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only AcquisitionState matters here. It can change whether commands may run, so bound
            // controls are asked to re-query CanExecute. Other property names are ignored.
            switch (e.PropertyName)
            {
                case "AcquisitionState":
                    Perception.Controls.Generic.Helpers.WpfInFormsHelper.RequeryCanExecute();
                        break;
            }
        }

        /// <summary>
        /// called when hooked property has changed
        /// </summary>
        private void OnTriggerCapabilitiesChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The visibility is computed on each read rather than stored, so it must be
                // re-announced when the mask capability changes.
                case "TriggerSourceMask":
                    NotifyPropertyChanged(nameof(VisibilityCANAcquisitionControl));
                    break;
            }
        }

        /// <summary>
        /// Dispose Instance. Internal version.
        /// </summary>
        /// <param name="disposing">Flag to state if internals need to be disposed also</param>
        protected override void DisposeInternal(bool disposing)
        {
            //disposing managed resources
            if (disposing)
            {
                // Handlers are removed before the sub-views are disposed, so no change
                // notification reaches a partly disposed instance.
                UnhookPropertyChanged<IAcquisitionSystem>(_acquisitionSystem, OnAcquisitionSystemPropertyChanged);
                UnhookPropertyChanged<ICapabilitiesCollection>(_triggerCapas, OnTriggerCapabilitiesChanged);
                foreach (PropertyChanged subView in _subViews)
                {
                    subView?.Dispose();
                }
            }
            //Framework owned resources
            base.DisposeInternal(disposing);
        }
        #endregion

        #region properties
        /// <summary>
        /// Support for functionalIO command
        /// </summary>
        public ICommand CommandFunctionalIO
        {
            get
            {
                // Created on first access and cached, so bindings always get the same command
                // instance.
                return _commandFunctionalIO ?? (_commandFunctionalIO = 
                    new CommandHandler(() => CommandFunctionalIOClicked(), () => CanFunctionalIO));
            }
        }

        private void CommandFunctionalIOClicked()
        {
            FunctionalIOForm dialog = new FunctionalIOForm(_acquisitionSystem);
            // The active Windows Forms form becomes the dialog owner. ShowDialog blocks until the
            // dialog is closed.
            var owner = System.Windows.Forms.Form.ActiveForm;
            dialog.ShowDialog(owner);
        }

        /// <summary>
        /// Flag to state, if the command can be executed
        /// </summary>
        public bool CanFunctionalIO => true;

        /// <summary>
        /// Support for CANAcqCtrl
        /// </summary>
        public ICommand CommandCanAcqCtrl => _commandCANAcqCtrl;

        /// <summary>
        /// Gets the ViewModel for the StartDataRecording part
        /// </summary>
        [CSIExclude]
        public StartDataRecordingViewModel StartDataRecording { get; private set; }
        /// <summary>
        /// Gets the ViewModel for the StopDataRecording part
        /// </summary>
        public StopDataRecordingViewModel StopDataRecording { get; private set; }
        /// <summary>
        /// Gets the ViewModel for the StartTrigger part
        /// </summary>
        public object StartTrigger { get; private set; }
        /// <summary>
        /// Gets the ViewModel for the StopAcquisition part
        /// </summary>
        public StopAcquisitionViewModel StopAcquisition { get; private set; }
        /// <summary>
        /// Gets the ViewModel for the DataStorageSelection part
        /// </summary>
        public DataStorageSelectionViewModel DataStorageSelection { get; private set; }

        /// <summary>
        /// Gets the ViewModel for the TriggerArm part
        /// </summary>
        public EventInViewModel TriggerArm { get; private set; }
        /// <summary>
        /// Gets the ViewModel for the EventOut part
        /// </summary>
        public EventOutViewModel EventOut { get; private set; }

        /// <summary>
        /// Gets the ViewModel for the GraphicalOverview part
        /// </summary>
        public GraphicalAcquisitionSetupViewModel GraphicalOverview { get; private set; }

        /// <summary>
        /// Gets the ViewModel for the Recording settings part
        /// </summary>
        public RecordingSettingsViewModel RecordingSettings { get; private set; }

        /// <summary>
        /// Gets the ViewModel for the Automation Setup options
        /// </summary>
        public AutomationSetupViewModel AutomationSettings { get; }

        /// <summary>
        /// Visibility of CAN Acquisition Control Editor depending on capabilities
        /// </summary>
        public Visibility VisibilityCANAcquisitionControl
        {
            get
            {
                if (_triggerCapas != null)
                {
                    // Wraps the untyped "TriggerSourceMask" entry so its maximum value can be read
                    // as trigger source flags.
                    TypedCapabilities<CtrlTriggerSourceMask> capaTriggerSourcesSupported =
                        new TypedCapabilities<CtrlTriggerSourceMask>(_triggerCapas["TriggerSourceMask"]);

                    // Visible only if the CAN1inACK flag is in the supported maximum. For example,
                    // a maximum containing CAN1inACK plus other sources gives Visible, while one
                    // without it gives Collapsed.
                    if (capaTriggerSourcesSupported.MaximumValue.HasFlag(CtrlTriggerSourceMask.CAN1inACK))
                    {
                        // Enable CanAcqusitionControlGrid
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Support for Manual settings grid visibility
        /// </summary>
        protected virtual Visibility VisibilitySettingsGrid => Visibility.Collapsed;

        /// <summary>
        /// Support for Manual settings grid visibility
        /// </summary>
        Visibility IAcquisitionSetupCockpitViewModel.VisibilitySettingsGrid => VisibilitySettingsGrid;

        #endregion properties
    }
}
