/*
 * Holds one measurement setup: its diagram, hardware manager, cycle provider manager, measurement
 * method factory, comment handler, data source manager, averager settings and acquisition cycle
 * options. The constructors build or take these parts. They then connect the diagram and hardware
 * to the SetpointManager singleton through a new SetpointCollector and register plugin hardware
 * providers and measurement methods. A static owner field records which setup last configured the
 * singleton, so only that setup clears it on dispose. Serialization writes instance fields
 * together with app-wide Preferences and SetpointManager values. Deserialization restores those
 * global values only when the streaming context does not carry false, then runs the same
 * initialization path.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.CycleDetector;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Data.PowerWizardChannels;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData.Interfaces;
using Perception.Core.Extensions;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// Uses custom ISerializable handling: GetObjectData writes named entries and the protected
    /// constructor taking SerializationInfo reads them back.
    /// </summary>
    [Serializable]
    public class PowerWizardSetup : PropertyChanged, IPWSetup, ISerializable
    {
        /// <summary>
        /// Static, so one lock is shared by every instance: only one setup at a time can run the
        /// defer/generate/end-defer sequence on its diagram.
        /// </summary>
        private static object _generateFormulaLock = new object();
        /// <summary>
        /// Static: the setup that most recently called SetpointManager.Instance.SetupOutput.
        /// Constructing another setup replaces it, and DisposeInternal resets the singleton only
        /// when the disposing instance is still this owner.
        /// </summary>
        private static PowerWizardSetup _setpointOutputOwner;
        private IPWDiagram _diagram;
        private IPWMeasurementMethodFactory _measurementMethodFactory;
        private IPWCycleProviderManager _cycleDetectorManager;
        private IPWHardwareManager _powerWizardHardwareManager;
        private IPWCommentHandler _powerWizardCommentHandler;
        private PluginsHelper _plugins;
        private SetpointCollector _setpointCollector;
        private IPWAveragerSettings _averagerSettings;
        private IPWCycleProvider _acquisitionCycleProvider;
        private bool _useAcquisitionCyclesSetup;
        private bool _useStartStopTrigger;
        /// <summary>
        /// Field initializers run before every constructor body, so a setup starts with 3 cycles
        /// unless a stream or the setter changes it.
        /// </summary>
        private int _acquisitionNrOfCycles = 3;
        private IPWDataSourceManager _powerWizardDataSourceManager;
        private CycleModeSetup _cycleModeSetup;
        private double _canvasLiveControlSplitterDistance = 50.0d;
        private PWTemplateType _templateType;

        #region constants

        /// <summary>
        /// Entry keys for GetObjectData and the deserializing constructor; each key must be
        /// identical on both sides or the stored value is not matched on load.
        /// </summary>
        private const string serDiagram = "PowerWizardSetup.Diagram";
        private const string serPowerWizardChannelManager = "PowerWizardSetup.PowerWizardChannelManager";
        private const string serCycleDetectorManager = "PowerWizardSetup.CycleDetectorManager";
        private const string serPowerWizardComment= "PowerWizardSetup.PowerWizardComment";
        private const string serPowerWizardAveraging = "PowerWizardSetup.PowerWizardAveraging";
        private const string serAveragerSettings = "PowerWizardSetup.AveragerSettings";
        private const string serSetPointEnabled = "PowerWizardSetup.SetPointEnabled";
        private const string serUseSpecialCharactersInFormulaNames = "PowerWizardSetup.UseSpecialCharactersInFormulaNames";
        private const string serUseVoltageTransducers = "PowerWizardSetup.UseVoltageTransducers";
        private const string serUseUniqueTransducers = "PowerWizardSetup.UseUniqueTransducers";
        private const string serUseIndependentFilters = "PowerWizardSetup.UseIndependentFilters";
        private const string serShowResourceUsage = "PowerWizardSetup.ShowResourceUsage";
        private const string serOptionalFormulas = "PowerWizardSetup.OptionalFormulas";
        private const string serPowerWizardSetpointOutputFileType = "PowerWizardSetup.SetpointOutputFileType";
        private const string serShowReferencePulseAndPositionSettings = "PowerWizardSetup.ShowReferencePulseAndPositionSettings";
        private const string serUseColoredMeters = "PowerWizardSetup.UseColoredMeters";
        private const string serShowSetupOnDoubleClick = "PowerWizardSetup.ShowSetupOnDoubleClick";
        private const string serUseDigitalMeters = "PowerWizardSetup.UseDigitalMeters";
        private const string serUseShortenedMeterNames = "PowerWizardSetup.UseShortenedMeterNames";
        private const string serAcquisitionNrOfCycles = "PowerWizardSetup.AcquisitionNrOfCycles";
        private const string serAcquisitionCycleProvider = "PowerWizardSetup.AcquisitionCycleProvider";
        private const string serUseStartStopTrigger = "PowerWizardSetup.UseStartStopTrigger";
        private const string serUseAcquisitionCyclesSetup = "PowerWizardSetup.UseAcquisitionCyclesSetup";
        private const string serSelectedTimeFormat = "PowerWizardSetup.SelectedTimeFormat";
        private const string serInstantaneousTimeConstant = "PowerWizardSetup.InstantaneousTimeConstant";
        private const string serCanvasLiveControlSplitterDistance = "PowerWizardSetup.CanvasLiveControlSplitterDistance";
        private const string serPowerWizardFluctuation = "PowerWizardSetup.PowerWizardFluctuation";
        private const string serShowMotorProperties = "PowerWizardSetup.ShowMotorProperties";
        private const string serTemplateType = "PowerWizardSetup.TemplateType";
        #endregion


        /// <summary>
        /// Builds its own hardware manager, cycle provider manager and diagram before
        /// InitPowerWizardSetup, because the init wires _diagram, its DataSlicer and the hardware
        /// manager into the setpoint singleton. With applySetup true, every plugin hardware
        /// provider gets the template type and is initialized.
        /// </summary>
        public PowerWizardSetup(PWTemplateType templateType = PWTemplateType.NewGenSymCXT)
        {
            _powerWizardHardwareManager = new PowerWizardHardwareManager();
            // The cycle provider manager and diagram both receive this setup, so they are
            // constructed inside the constructor rather than as field initializers.
            _cycleDetectorManager = new CycleProviderManager(this);
            _diagram = new Diagram(this);
            _templateType = templateType;
            _averagerSettings = Preferences.Instance.AveragerSettings;
            InitPowerWizardSetup(true, _templateType);
        }

        /// <summary>
        /// Uses the supplied components as they are and does not call InitPowerWizardSetup, so
        /// plugin discovery, demo channels and the plugin measurement methods are not set up here.
        /// Averager settings are a new AveragerSettings instead of the Preferences value.
        /// </summary>
        public PowerWizardSetup(IPWHardwareManager powerWizardHardwareManager, IPWCycleProviderManager cycleDetectorManager,
            IPWMeasurementMethodFactory measurementMethodFactory,
            IPWCommentHandler powerWizardCommentHandler,
            IPWDataSourceManager powerWizardDataSourceManager)
        {
            _cycleModeSetup = new CycleModeSetup(this);

            _powerWizardHardwareManager = powerWizardHardwareManager;
            _cycleDetectorManager = cycleDetectorManager;
            _measurementMethodFactory = measurementMethodFactory;
            _powerWizardCommentHandler = powerWizardCommentHandler;
            _powerWizardDataSourceManager = powerWizardDataSourceManager;
            _diagram = new Diagram(this);
            // The "as" cast passes null when the diagram does not implement
            // IPWDataProvidersSource; _diagram is assigned just above, so the DataSlicer is read
            // from a real diagram.
            SetpointManager.Instance.SetupOutput(_diagram as IPWDataProvidersSource, _diagram?.DataSlicer,
                _powerWizardHardwareManager);
            // This setup now owns the singleton's output, taking over from any setup created
            // earlier.
            _setpointOutputOwner = this;
            _setpointCollector = new SetpointCollector(SetpointManager.Instance);
            _setpointCollector.SetupControl(_diagram?.DataSlicer, _powerWizardHardwareManager);
            _setpointCollector.SetpointProcessors.Add(SetpointManager.Instance);
            _averagerSettings = new AveragerSettings();
            // Subscribes only after _cycleDetectorManager is assigned; a null manager or null
            // collection is skipped.
            HookPowerWizardCycleProviderManager(_cycleDetectorManager);
        }

        /// <summary>
        /// Initializes the current instance of the <see cref="PowerWizardSetup"/> class.
        /// </summary>
        /// <param name="applySetup">if set to <c>true</c> the hardware providers get the template type and are initialized.</param>
        private void InitPowerWizardSetup(bool applySetup, PWTemplateType templateType)
        {
            // Shared by the default and deserializing constructors. It expects _diagram and
            // _powerWizardHardwareManager to be set already and replaces the cycle mode setup,
            // collector and measurement method factory each time it runs.
            _cycleModeSetup = new CycleModeSetup(this);

            // Points the setpoint singleton at this setup's diagram and hardware, so the most
            // recently initialized setup receives the setpoint output.
            SetpointManager.Instance.SetupOutput(_diagram as IPWDataProvidersSource, _diagram?.DataSlicer,
                _powerWizardHardwareManager);
            _setpointOutputOwner = this;
            _setpointCollector = new SetpointCollector(SetpointManager.Instance);
            _setpointCollector.SetupControl(_diagram?.DataSlicer, _powerWizardHardwareManager);
            _setpointCollector.SetpointProcessors.Add(SetpointManager.Instance);

            _plugins = new PluginsHelper();
            // A fresh factory is created and then filled with every measurement method the plugins
            // expose; methods added to a previous factory are not carried over.
            _measurementMethodFactory = new MeasurementMethodFactory(this);
            foreach (IPWMeasurementMethodInfo methodPlugin in _plugins.MeasurementMethods)
            {
                _measurementMethodFactory.Add(methodPlugin);
            }

            // The command-line match ignores case because of ToLower, so any casing of the switch
            // registers demo channels ahead of the plugin hardware providers.
            if (Environment.CommandLine.ToLower().Contains("manualscreenshots"))
            {
                DemoPowerWizardChannelProvider demoProvider = new DemoPowerWizardChannelProvider();
                demoProvider.GenerateDemoChannels();
                _powerWizardHardwareManager.RegisterChannelProvider(demoProvider);
            }

            foreach (IPWHardwareProvider provider in _plugins.HardwareProviders)
            {
                // When false (deserialization with a false context), providers are registered
                // without receiving the template type and without Intialize being called.
                if (applySetup == true)
                {
                    provider.TemplateType = templateType;
                    provider.Intialize();
                }
                    
                _powerWizardHardwareManager.RegisterChannelProvider(provider);
            }

            // Both constructors that reach this point subscribe once; DisposeInternal removes the
            // subscription.
            HookPowerWizardCycleProviderManager(_cycleDetectorManager);

            // Plugins fill the handler only when none was set. The first plugin handler is used;
            // with no plugins it stays null, and callers must allow for that. The data source
            // manager below follows the same rule.
            if (_powerWizardCommentHandler == null)
            {
                List<IPWCommentHandler> commentHandlers = new List<IPWCommentHandler>(_plugins.CommentHandler);
                if (commentHandlers.Count > 0)
                    _powerWizardCommentHandler = commentHandlers[0];
            }

            if (_powerWizardDataSourceManager == null)
            {
                List<IPWDataSourceManager> extraDataSourceManagers =
                    new List<IPWDataSourceManager>(_plugins.DataSourceManagers);
                if (extraDataSourceManagers.Count > 0)
                    _powerWizardDataSourceManager = extraDataSourceManagers[0];
            }
        }

        /// <summary>
        /// Lets the setup drop its selected acquisition cycle provider when that provider leaves
        /// the manager's collection.
        /// </summary>
        private void HookPowerWizardCycleProviderManager(IPWCycleProviderManager cycleProviderManager)
        {
            var observableCollection = cycleProviderManager?.ExistingCycleProviders;
            if (observableCollection != null)
                observableCollection.CollectionChanged += OnExistingCycleProvidersCollectionChanged;
        }

        /// <summary>
        /// Every collection change raises ExistingCycleProviders. A selected provider that is no
        /// longer listed is then cleared through the setter, which also raises
        /// AcquisitionCycleProvider. Example: provider P is selected and removed, so Contains
        /// returns false and the selection becomes null. When the manager or collection is null,
        /// the nullable comparison with false is not true and the selection stays.
        /// </summary>
        private void OnExistingCycleProvidersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("ExistingCycleProviders");
            if (((IPWSetup)this).AcquisitionCycleProvider == null)
                return;
            if (_cycleDetectorManager?.ExistingCycleProviders?.Contains(((IPWSetup)this).AcquisitionCycleProvider) == false)
                ((IPWSetup)this).AcquisitionCycleProvider = null;
        }

        /// <summary>
        /// Must receive the same manager instance that was hooked, otherwise the handler stays
        /// attached to the old collection.
        /// </summary>
        private void UnhookPowerWizardCycleProviderManager(IPWCycleProviderManager cycleProviderManager)
        {
            var observableCollection = cycleProviderManager?.ExistingCycleProviders;
            if (observableCollection != null)
                observableCollection.CollectionChanged -= OnExistingCycleProvidersCollectionChanged;
        }

        /// <summary>
        /// The diagram is put in deferred mode around formula generation, and the flag pair is
        /// passed inverted (rtfdb, !rtfdb) to both BeginDefer and EndDefer. The start-stop trigger
        /// only takes effect when acquisition cycle setup is enabled: useStartStopTrigger true with
        /// _useAcquisitionCyclesSetup false passes false. With no diagram, only the lock is taken.
        /// </summary>
        private void GenerateFormulas(bool rtfdb, bool useStartStopTrigger, Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            lock (PowerWizardSetup._generateFormulaLock)
            {
                _diagram?.BeginDefer(rtfdb, !rtfdb);
                _diagram?.GenerateFormulas(rtfdb, useStartStopTrigger && _useAcquisitionCyclesSetup, channelConfig);
                _diagram?.EndDefer(rtfdb, !rtfdb);
            }
        }

        /// <summary>
        /// The IPWSetup members are explicit interface implementations, so callers reach them only
        /// through an IPWSetup reference.
        /// </summary>
        IPWMeasurementMethodFactory IPWSetup.MeasurementMethodFactory
        {
            get { return _measurementMethodFactory; }
        }
        /// <summary>
        /// Excluded from XML serialization; the ISerializable path writes the hardware manager
        /// under its own key.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public IPWHardwareManager PowerWizardHardwareManager
        {
            get { return _powerWizardHardwareManager; }
        }
        IPWCommentHandler IPWSetup.PowerWizardCommentHandler
        {
            get { return _powerWizardCommentHandler; }
        }

        IPWCycleProviderManager IPWSetup.CycleDetectorManager
        {
            get { return _cycleDetectorManager; }
        }

        IPWDiagram IPWSetup.Diagram
        {
            get { return _diagram; }
        }

        IPWAveragerSettings IPWSetup.AveragerSettings
        {
            get { return _averagerSettings; }
            // Unlike the other setters, this one notifies even when the same instance is assigned
            // again.
            set
            {
                _averagerSettings = value;
                NotifyPropertyChanged("AveragerSettings");
            }
        }

        void IPWSetup.GenerateFormulas(bool rtfdb, bool useStartStopTrigger, Dictionary<string, IPWChannelFormulaInput>  channelConfig)
        {
            // Stores the flag first so GetObjectData saves it with the setup, then generates
            // formulas with it.
            _useStartStopTrigger = useStartStopTrigger;
            GenerateFormulas(rtfdb, _useStartStopTrigger, channelConfig);
        }

        bool IPWSetup.UseAcquisitionCycleSetup
        {
            get { return _useAcquisitionCyclesSetup; }
            // Equal values return early, so listeners see no notification for a no-op. The stored
            // flag also gates the start-stop trigger in GenerateFormulas.
            set
            {
                if (_useAcquisitionCyclesSetup == value)
                    return;

                _useAcquisitionCyclesSetup = value;
                NotifyPropertyChanged("UseAcquisitionCycleSetup");
            }
        }

        double IPWSetup.CanvasLiveControlSplitterDistance
        {
            get { return _canvasLiveControlSplitterDistance; }
            // Compares doubles exactly, so any different value, however small the difference,
            // raises a notification.
            set
            {
                if (_canvasLiveControlSplitterDistance == value)
                    return;

                _canvasLiveControlSplitterDistance = value;
                NotifyPropertyChanged("CanvasLiveControlSplitterDistance");
            }
        }

        int IPWSetup.AcquisitionNrOfCycles
        {
            get { return _acquisitionNrOfCycles; }
            set
            {
                if (_acquisitionNrOfCycles == value)
                    return;

                _acquisitionNrOfCycles = value;
                NotifyPropertyChanged("AcquisitionNrOfCycles");
            }
        }

        IPWCycleProvider IPWSetup.AcquisitionCycleProvider
        {
            get { return _acquisitionCycleProvider; }
            // Compares references; the cycle provider collection handler also assigns null here
            // when the provider is removed.
            set
            {
                if (_acquisitionCycleProvider == value)
                    return;

                _acquisitionCycleProvider = value;
                NotifyPropertyChanged("AcquisitionCycleProvider");
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        IPWDataSourceManager IPWSetup.PowerWizardDataSourceManager
        {
            get { return _powerWizardDataSourceManager; }
        }
        IPWCycleSetup IPWSetup.CycleModeSetup
        {
            get { return _cycleModeSetup; }
        }

        /// <summary>
        /// A bool in context.Context decides whether global settings are applied; any other
        /// context, including null, counts as true. The second GetValue argument is the field's
        /// current initializer value: null for the diagram, 50.0 for the splitter and 3 for cycles.
        /// The diagram and hardware manager are read before InitPowerWizardSetup, because that call
        /// wires them into the setpoint singleton.
        /// </summary>
        protected PowerWizardSetup(SerializationInfo info, StreamingContext context)
        {
            bool applySettings = true;
            if (context.Context is bool)
                applySettings = (bool)context.Context;

            _diagram = info.GetValue(serDiagram, _diagram);
            _canvasLiveControlSplitterDistance = info.GetValue(serCanvasLiveControlSplitterDistance,
                _canvasLiveControlSplitterDistance);

            _powerWizardHardwareManager = info.GetValue(serPowerWizardChannelManager, _powerWizardHardwareManager);
            _cycleDetectorManager = info.GetValue(serCycleDetectorManager, _cycleDetectorManager);

            _acquisitionNrOfCycles = info.GetValue(serAcquisitionNrOfCycles, _acquisitionNrOfCycles);
            _acquisitionCycleProvider = info.GetValue(serAcquisitionCycleProvider, _acquisitionCycleProvider);
            _useStartStopTrigger = info.GetValue(serUseStartStopTrigger, _useStartStopTrigger);
            _useAcquisitionCyclesSetup = info.GetValue(serUseAcquisitionCyclesSetup, _useAcquisitionCyclesSetup);
            // A new AveragerSettings is the second argument here, so a stream without this entry
            // does not leave the field null.
            _averagerSettings = info.GetValue(serAveragerSettings,
                new AveragerSettings(PWAveragingMode.InTimeInterval, 0.2, 1));
            // Read before InitPowerWizardSetup, which hands the template type to each hardware
            // provider when settings are applied.
            _templateType = info.GetValue(serTemplateType, _templateType);
            if (applySettings)
            {
                // From here on the values go to the Preferences and SetpointManager singletons, so
                // loading a setup changes app-wide settings.
                SetpointManager.Instance.Enabled = info.GetValue(serSetPointEnabled, false);
                Preferences.Instance.UseSpecialCharacters = info.GetValue(serUseSpecialCharactersInFormulaNames,
                    Preferences.Instance.UseSpecialCharactersDefault);
                // Read after the special-characters entry, with the value just read as its second
                // argument, so a stream holding this key sets the final value.
                Preferences.Instance.UseSpecialCharacters = info.GetValue("PowerWizardSetup.UseGreekCharactersInFormulaNames",
                    Preferences.Instance.UseSpecialCharacters);
                Preferences.Instance.UseVoltageTransducers = info.GetValue(serUseVoltageTransducers, true);
                Preferences.Instance.UseUniqueTransducers = info.GetValue(serUseUniqueTransducers, true);
                Preferences.Instance.UseIndependentFilters = info.GetValue(serUseIndependentFilters,
                    true);
                Preferences.Instance.ShowResourceUsage = info.GetValue(serShowResourceUsage, true);
                Preferences.Instance.ShowReferencePulseAndPositionSettings = info.GetValue(
                    serShowReferencePulseAndPositionSettings,
                    Preferences.Instance.ShowReferencePulseAndPositionSettingsDefault);
                Preferences.Instance.UseColoredMeters = info.GetValue(serUseColoredMeters, true);
                Preferences.Instance.ShowSetupOnDoubleClick = info.GetValue(serShowSetupOnDoubleClick, false);
                Preferences.Instance.UseDigitalMeters = info.GetValue(serUseDigitalMeters, true);
                Preferences.Instance.UseShortenedMeterNames = info.GetValue(serUseShortenedMeterNames, true);
                // Enums are stored as int and cast back, matching the (int) casts in
                // GetObjectData.
                Preferences.Instance.SelectedTimeFormat = (TimeFormat)info.GetValue(serSelectedTimeFormat,
                    (int)TimeFormat.NormalizedCyclePct);
                Preferences.Instance.InstantaneousTimeConstant = info.GetValue(serInstantaneousTimeConstant,
                    Preferences.Instance.InstantaneousTimeConstantDefault);
                Preferences.Instance.AveragerSettings = info.GetValue(serPowerWizardAveraging,
                    Preferences.Instance.AveragerSettingsDefault);
                Preferences.Instance.FluctuationSettings = info.GetValue(serPowerWizardFluctuation,
                    Preferences.Instance.FluctuationSettingsDefault);
                Preferences.Instance.ShowMotorProperties = info.GetValue(serShowMotorProperties, Preferences.Instance.ShowMotorPropertiesDefault);
                // Preferences reads and writes its own fieldbus entries, paired with
                // SerializeSetScalarFromFieldbus in GetObjectData.
                Preferences.Instance.DeserializeSetScalarFromFieldbus(info);
                SetpointManager.Instance.OutputFileType = (PWSetpointManagerOutputFileType)info.GetValue(
                    serPowerWizardSetpointOutputFileType, (int)PWSetpointManagerOutputFileType.XML);
            }

            // Applied only when the entry holds a list; this needs _diagram, restored above, to be
            // non-null.
            List<PWOptionalFormulas> optionalFormulas = info.GetValue(serOptionalFormulas, (List<PWOptionalFormulas>)null);
            if (optionalFormulas != null)
            {
                _diagram.ApplyOptionalFormulas(optionalFormulas);
            }

            // Runs after all fields are restored. It creates a new cycle mode setup, collector and
            // measurement method factory, and picks the comment handler and data source manager
            // from plugins, since the stream holds none of these.
            InitPowerWizardSetup(applySettings, _templateType);

            // The comment is restored only after InitPowerWizardSetup has chosen a handler; with
            // no handler, the stored text is read but not kept.
            if (applySettings)
            {
                string powerWizardComment =
                    info.GetValue(serPowerWizardComment, _powerWizardCommentHandler?.Comment);
                if (_powerWizardCommentHandler != null)
                    _powerWizardCommentHandler.Comment = powerWizardComment;
            }
        }

        /// <summary>
        /// Writes instance state together with values from the Preferences and SetpointManager
        /// singletons, so a saved setup captures app-wide settings too. Each key and stored type
        /// must pair with the reads in the deserializing constructor.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serDiagram, _diagram, typeof (IPWDiagram));
            info.AddValue(serCanvasLiveControlSplitterDistance, _canvasLiveControlSplitterDistance, typeof(double));
            info.AddValue(serPowerWizardChannelManager, _powerWizardHardwareManager, typeof (IPWHardwareManager));
            info.AddValue(serCycleDetectorManager, _cycleDetectorManager, typeof (IPWCycleProviderManager));

            info.AddValue(serAcquisitionNrOfCycles, _acquisitionNrOfCycles, typeof (int));
            info.AddValue(serAcquisitionCycleProvider, _acquisitionCycleProvider, typeof (IPWCycleProvider));
            info.AddValue(serUseStartStopTrigger, _useStartStopTrigger, typeof (bool));
            info.AddValue(serUseAcquisitionCyclesSetup, _useAcquisitionCyclesSetup, typeof (bool));

            info.AddValue(serSetPointEnabled, SetpointManager.Instance.Enabled, typeof (bool));
            info.AddValue(serAveragerSettings, _averagerSettings, typeof (AveragerSettings));
            // Written as null when no comment handler exists.
            info.AddValue(serPowerWizardComment, _powerWizardCommentHandler?.Comment, typeof (string));
            info.AddValue(serTemplateType, _templateType, typeof(PWTemplateType));
            info.AddValue(serUseSpecialCharactersInFormulaNames, Preferences.Instance.UseSpecialCharacters, typeof (bool));
            info.AddValue(serUseVoltageTransducers, Preferences.Instance.UseVoltageTransducers, typeof (bool));
            info.AddValue(serUseUniqueTransducers, Preferences.Instance.UseUniqueTransducers, typeof (bool));
            info.AddValue(serUseIndependentFilters, Preferences.Instance.UseIndependentFilters, typeof (bool));
            info.AddValue(serShowResourceUsage, Preferences.Instance.ShowResourceUsage, typeof (bool));
            info.AddValue(serPowerWizardSetpointOutputFileType, (int)SetpointManager.Instance.OutputFileType, typeof(int));
            info.AddValue(serShowReferencePulseAndPositionSettings, Preferences.Instance.ShowReferencePulseAndPositionSettings, typeof (bool));
            info.AddValue(serUseColoredMeters, Preferences.Instance.UseColoredMeters, typeof (bool));
            info.AddValue(serShowSetupOnDoubleClick, Preferences.Instance.ShowSetupOnDoubleClick, typeof (bool));
            info.AddValue(serUseDigitalMeters, Preferences.Instance.UseDigitalMeters, typeof (bool));
            info.AddValue(serUseShortenedMeterNames, Preferences.Instance.UseShortenedMeterNames, typeof (bool));
            info.AddValue(serSelectedTimeFormat, (int)Preferences.Instance.SelectedTimeFormat, typeof (int));
            info.AddValue(serInstantaneousTimeConstant, Preferences.Instance.InstantaneousTimeConstant, typeof (double));
            info.AddValue(serPowerWizardAveraging, Preferences.Instance.AveragerSettings, typeof (AveragerSettings));
            info.AddValue(serPowerWizardFluctuation, Preferences.Instance.FluctuationSettings, typeof(FluctuationSettings));
            info.AddValue(serShowMotorProperties, Preferences.Instance.ShowMotorProperties, typeof(bool));
            Preferences.Instance.SerializeSetScalarFromFieldbus(info);
        }

        /// <summary>
        /// Owned parts are released only when disposing. Each field is nulled after disposal, so a
        /// second call skips them through the null-conditional operators.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // When this setup is still the singleton's output target, clears it so it no longer
                // refers to this setup's diagram or hardware.
                if (ReferenceEquals(_setpointOutputOwner, this))
                {
                    SetpointManager.Instance.SetupOutput(null, null, null);
                    _setpointOutputOwner = null;
                }
                // The singleton is taken out of the collector's processor list before the
                // collector is disposed.
                _setpointCollector?.SetpointProcessors.Remove(SetpointManager.Instance);
                _setpointCollector?.Dispose();
                _setpointCollector = null;
                // Unhooks before the manager is disposed and nulled, since unhooking needs the
                // manager's collection.
                UnhookPowerWizardCycleProviderManager(_cycleDetectorManager);
                _cycleDetectorManager?.Dispose();
                _cycleDetectorManager = null;
                _measurementMethodFactory?.Dispose();
                _measurementMethodFactory = null;
                _powerWizardHardwareManager?.Dispose();
                _powerWizardHardwareManager = null;
                _averagerSettings?.Dispose();
                _averagerSettings = null;
                _powerWizardCommentHandler?.Dispose();
                _powerWizardCommentHandler = null;
                _powerWizardDataSourceManager?.Dispose();
                _powerWizardDataSourceManager = null;
                // The diagram is disposed after the singleton has been pointed away from it in the
                // owner branch above.
                _diagram?.Dispose();
                _diagram = null;
            }
            // The base class runs its own cleanup whether or not disposing is true.
            base.DisposeInternal(disposing);
        }
    }
}
