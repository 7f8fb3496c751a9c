/*
 * Base class for one measurement method at a measurement point. It owns the chosen channel
 * configuration setup and generates formula operations for either of two formula databases, chosen
 * by an rtfdb flag (true selects the real-time database). Real-time operations and
 * measurement-uncertainty (MU) data providers are registered with the method's own data slicer,
 * and MU checks keep a bit set of errors and report problems. After CreateConfigSetup renames
 * channels and refreshes recorders, sensors and the harmonic selection, GenerateFormulas runs once
 * per database. Events from the hardware manager, measurement point, config setup, setpoint
 * manager and optional-analysis list re-run channel setup, slicer start and stop, and MU
 * validation.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using Perception.Common;
using Perception.Controls;
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.FormulaDatabase;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using Perception.SetpointData;
using Perception.RTFormulaDatabase;
using Perception.MU.Calculations;
using Perception.MU.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Abstract base that derived methods complete with formula creation, sensor and recorder
    /// updates and the recorder and sensor MU checks. The state shared by all members is the config
    /// setup, the real-time formulas and MU providers registered with _dataSlicer, and the error
    /// bits in ValidMUSettings. The class is also its own problem provider: it reports into
    /// m_MUProblemContainer and adds itself as a child of the MU provider that the factory returns.
    /// </summary>
    [Serializable]
    internal abstract class MeasurementMethod : PropertyChanged, IPWMeasurementMethod, ISerializable, IDeserializationCallback, IPWDisposing, IMUCommonUserSettings, IMUSettings, IProblemProvider, IProblemProviderOwner
    {
        #region Nested Types

        internal delegate void UpdateOperationPropertiesDelegate();

        #endregion


        #region Fields

        /// <summary>
        /// Not serialized; after deserialization it is found again by searching the factory for the
        /// info whose method type equals this object's runtime type.
        /// </summary>
        private IPWMeasurementMethodInfo _measurementMethodInfo;
        private IPWConfigSetup _configSetup;
        private IPWHardwareManager _powerWizardHardwareManager;
        private IPWConfigurationSetupRequirements _setupRequirements;
        private Control _connectionDiagram;
        private IPWMeasurementPoint _parent;
        /// <summary>
        /// Operations built for the real-time database. GenerateFormulas and ClearFormulas replace
        /// them and unregister and register their data providers with _dataSlicer around each
        /// change. Operations built for the non-real-time database are not kept; only their active
        /// power input is kept.
        /// </summary>
        private IReadOnlyList<IPWFormulaOperation> _RTFDB_formulas;
        /// <summary>
        /// Active power from the last real-time generation; it feeds CreateMUDataProviders,
        /// including the rebuild when ValidMUSettings returns to none.
        /// </summary>
        private IPWFormulaInput _activePowerRTFDB;
        /// <summary>
        /// Active power from the non-real-time database, returned by GetActivePower(false).
        /// </summary>
        private IPWFormulaInput _activePowerFDB;
        private IPWDataSlicer _dataSlicer;
        private RangeObservableCollection<PWOptionalFormulas> _optionalFormulas;
        private RangeObservableCollection<IPWChannel> _selectedHarmonicsChannels;
        private RangeObservableCollection<IPWFormulaInput> _selectedHarmonicsFormulas;
        /// <summary>
        /// IDs of selected harmonic channels that the hardware manager could not resolve.
        /// AttachChannels moves entries between this list and SelectedHarmonicsChannels as channels
        /// disappear and reappear, and the list is serialized together with the live channels.
        /// </summary>
        private List<IPWChannelID> _selectedHarmonicsChannelIDs = new List<IPWChannelID>();
        private IPWSetpointManager _setpointManager;
        /// <summary>
        /// Built by CreateMUDataProviders; it is empty unless MU analysis is selected and no MU
        /// error bit is set, and it is registered with _dataSlicer next to the real-time formulas.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> _muDataProviders;
        /// <summary>
        /// Receives every MU problem this object reports; Construct creates it and names it after
        /// the measurement point identifier.
        /// </summary>
        private ProblemContainer m_MUProblemContainer;
        private IProblemProviderOwner m_ProblemProviderParent;
        /// <summary>
        /// Child providers handed out by GetChildProblemProviders; AddChildProblemProvider keeps
        /// each one once.
        /// </summary>
        private List<IProblemProvider> m_lstLocalProviders = new List<IProblemProvider>();
        /// <summary>
        /// MU ambient temperature limits; ValidateMUAmbTemp accepts them only as numbers with max
        /// strictly above min.
        /// </summary>
        private double m_minAmbTemp;
        private double m_maxAmbTemp;
        private bool m_ShareAmbientTemp;

        /// <summary>
        /// Main meter setups returned by CreateFormulas for the real-time database; reset to an
        /// empty list when formulas are cleared or the required channels are missing.
        /// </summary>
        private IReadOnlyList<IPWMainMeterConfigSetupInfo> _possibleMainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();

        #endregion


        #region Protected Abstract Methods
        /// <summary>
        /// Derived methods build their operations in the given database and return the active power
        /// input and the possible main meter setups through the out parameters. GenerateFormulas
        /// calls this only when RequiredChannelsPresent is true.
        /// </summary>
        protected abstract IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, Dictionary<string, Dictionary<string, string>> userDefinedFormulas, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos);
        /// <summary>
        /// A new config setup uses the default of all signal types; a sensor list change on the
        /// setup passes only the matching type.
        /// </summary>
        protected abstract void UpdateSensors(PWSignalType SignalType = PWSignalType.SIGNALTYPE_ALL);
        protected abstract void UpdateRecorder();

        protected abstract bool ValidateMURecorders();

        protected abstract bool ValidateSensorsForMU();
        /// <summary>
        /// Reached from CreateMUDataProviders only when MU analysis is selected, no MU error bit is
        /// set and active power is not null.
        /// </summary>
        protected abstract IReadOnlyList<IPWDataProvider> CreatePowerMUDataProviders(IPWFormulaInput activePower);
        protected abstract MUSensorStatus GetMUSensorStatus(PWSignalType SignalType, Int32 PhaseSide);
        public abstract bool ValidatePhaseSideMUSensor(PWSignalType SignalType, Int32 PhaseSide, out ProblemType? reason);
        /// <summary>
        /// Runs after the old real-time formulas are disposed in GenerateFormulas, and again during
        /// disposal.
        /// </summary>
        internal abstract void CleanupRTFDBFormulas();

        #endregion
        #region Constructors

        /// <summary>
        /// Stores the collaborators first, because Construct builds the data slicer over the
        /// hardware manager, hooks the parent and the manager, and creates the problem container.
        /// The MU validation only runs after Construct, so its reports have a container to go to.
        /// </summary>
        public MeasurementMethod(IPWMeasurementMethodInfo measurementMethodInfo,
			IPWHardwareManager powerWizardHardwareManager,
			IPWMeasurementPoint parent,
			IPWConfigurationSetupRequirements setupRequirements)
		{
			_measurementMethodInfo = measurementMethodInfo;
			_powerWizardHardwareManager = powerWizardHardwareManager;
			_setupRequirements = setupRequirements;
			_parent = parent;

			Construct();
            
            ValidateMUSettings();

		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Queues the region keyed by the measurement point identifier for removal; a null database
		/// is ignored.
		/// </summary>
		protected void RemoveFormulas(IPWFormulaDatabase database)
		{
			database?.AddRegionToRemove(Identifier);
		}

		#endregion

		#region Protected Virtual Methods

		protected IPWFormulaInput GetCycleInputForBlock()
		{
			return null;
		}
		/// <summary>
		/// The base returns an empty list, so OptionalFormulas, built as the preference defaults
		/// intersected with this list, starts empty unless a derived method overrides it.
		/// </summary>
		protected virtual IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
		{
			return new List<PWOptionalFormulas>(); //no optional analysis by default
		}
		/// <summary>
		/// Returns the analyses that must change together with the given one. Disabling either
		/// harmonics option returns symmetrical component power and mechanical power harmonics;
		/// enabling one of those two returns both harmonics options. Example: enabling
		/// PW_MECHANICAL_ANALYSIS_POWER_HARMONICS yields SUPERHARMONICS and HARMONICS, while
		/// enabling HARMONICS, or passing any other value, yields an empty list.
		/// </summary>
		public virtual IReadOnlyList<PWOptionalFormulas> GetDependentOptionalFormulas(PWOptionalFormulas optionalAnalysis, bool enabling)
		{
			List<PWOptionalFormulas> dependents = new List<PWOptionalFormulas>();
			switch (optionalAnalysis)
			{
				case PWOptionalFormulas.PW_ELECTRICAL_ANALYSIS_HARMONICS:
					if (!enabling)
					{
                        dependents.Add(PWOptionalFormulas.PW_MECHANICAL_ANALYSIS_POWER_HARMONICS);
                        dependents.Add(PWOptionalFormulas.PW_COMPONENT_SYMMETRICAL_ANALYSIS_POWER);
                    }
					break;
				case PWOptionalFormulas.PW_ELECTRICAL_ANALYSIS_SUPERHARMONICS:
					if (!enabling)
					{
						dependents.Add(PWOptionalFormulas.PW_COMPONENT_SYMMETRICAL_ANALYSIS_POWER);
						dependents.Add(PWOptionalFormulas.PW_MECHANICAL_ANALYSIS_POWER_HARMONICS);
					}
					break;
				case PWOptionalFormulas.PW_COMPONENT_SYMMETRICAL_ANALYSIS_POWER:
					if (enabling)
					{
						dependents.Add(PWOptionalFormulas.PW_ELECTRICAL_ANALYSIS_SUPERHARMONICS);
						dependents.Add(PWOptionalFormulas.PW_ELECTRICAL_ANALYSIS_HARMONICS);
					}
					break;
				case PWOptionalFormulas.PW_MECHANICAL_ANALYSIS_POWER_HARMONICS:
					if (enabling)
					{
						dependents.Add(PWOptionalFormulas.PW_ELECTRICAL_ANALYSIS_HARMONICS);
						dependents.Add(PWOptionalFormulas.PW_ELECTRICAL_ANALYSIS_SUPERHARMONICS);
					}
					break;
			}
			return dependents;
		}
		#endregion

		#region Protected Properties

		protected IPWMeasurementPoint Parent { get { return _parent; } }
		/// <summary>
		/// Walks from the measurement point through block connector and block to the diagram; a
		/// null link, or a diagram that is not a Diagram, gives null.
		/// </summary>
		protected Diagram Diagram
		{
			get
			{
				if (_parent?.Parent?.Block?.Diagram is not Diagram measurementDiagram)
				{
					return null;
				}
				return measurementDiagram;
			}
		}
		protected IPWConfigurationSetupRequirements SetupRequirements { get { return _setupRequirements; } }

		/// <summary>
		/// Possible setups depend on the requirements, so a different requirements object discards
		/// the current setup by creating a null one; the same reference changes nothing.
		/// </summary>
		internal void ChangeSetupRequirements(IPWConfigurationSetupRequirements setupRequirements)
		{
			if (_setupRequirements != setupRequirements)
			{
				_setupRequirements = setupRequirements;

				(this as IPWMeasurementMethod).CreateConfigSetup(null);
				this.NotifyPropertyChanged(nameof(IPWMeasurementMethod.PossibleConfigSetups));	//this is needed for the enum box to update the dropdown options
			}
		}
		protected IPWConfigSetup ConfigSetup { get { return _configSetup; } }

		/// <summary>
		/// Reads through the interface getter so the collection is created and hooked on first use.
		/// </summary>
		protected RangeObservableCollection<PWOptionalFormulas> OptionalFormulas { get { return ((IPWMeasurementMethod)this).OptionalFormulas; } }

		/// <summary>
		/// Recomputed on every access from the virtual GetPossibleOptionalFormulas.
		/// </summary>
		protected IReadOnlyList<PWOptionalFormulas> PossibleOptionalFormulas { get { return GetPossibleOptionalFormulas(); } }

		/// <summary>
		/// Called from the ConnectionDiagram getter whenever no diagram is cached or the cached one
		/// is disposed; null means there is no diagram.
		/// </summary>
		protected virtual Control CreateConnectionDiagram() { return null; }             //should be a control

		#endregion

		/// <summary>
		/// Null without a parent; this value is also the formula region key and the prefix of every
		/// channel name set in this class.
		/// </summary>
		protected string Identifier { get { return Parent?.Identifier; } }


		// for now: temporary reference instead of actual controller and recorder
		protected RecorderType GetRecorderTypeForMechanical(string Name)
        {
			if (string.IsNullOrEmpty(Name))
				return RecorderType.None;

			if(Name.Contains("GN310"))
            {
				return RecorderType.GN310;
			}
			else if(Name.Contains("GN610"))
            {
				return RecorderType.GN610;
			}
			else if(Name.Contains("GN800"))
            {
				return RecorderType.GN800;
			}
			return RecorderType.unknown;
		}

		// for now: temporary reference instead of actual controller and recorder
		protected RecorderType GetRecorderTypeForElectrical(IPWChannel channel)
        {
			if(channel == null)
				return RecorderType.None;

			if(channel.RecorderType?.Contains("GN310") == true)
            {
				return RecorderType.GN310;
			}
			else if(channel.RecorderType?.Contains("GN610") == true)
            {
				return RecorderType.GN610;
			}
			else if(channel.ChannelType?.Contains("Remote") == true)
            {
				return RecorderType.ERM;
            }

			return RecorderType.unknown;
        }

		/// <summary>
		/// Reports under the caller's source; before Construct has created the container the call
		/// does nothing.
		/// </summary>
		protected void ReportProblem(ProblemType problemType, string source, object argument = null)
		{
			m_MUProblemContainer?.ReportProblem(this, problemType, source, argument);
		}

		/// <summary>
		/// Reports only while the hardware manager lists at least one channel, with the source
		/// "Measurement Uncertainty - " followed by the measurement point identifier.
		/// </summary>
		protected void ReportProblem(ProblemType problemType, object argument = null)
		{
			if(this._powerWizardHardwareManager.Channels.Count > 0)
				m_MUProblemContainer?.ReportProblem(this, problemType, "Measurement Uncertainty - " + Name, argument);
		}


		protected void RemoveProblem(ProblemType problemType)
		{
			m_MUProblemContainer?.RemoveProblem(this, problemType);
		}

		/// <summary>
		/// Runs all five MU checks without stopping at the first failure, so each check refreshes
		/// its own problem entries and ValidMUSettings bit. Returns true only when every check
		/// passed. When MU analysis is not selected, its problems are removed first; the checks in
		/// this class still set error bits but report nothing.
		/// </summary>
		protected virtual bool ValidateMUSettings()
		{
			if (!_optionalFormulas.Contains(PWOptionalFormulas.PW_MEASUREMENT_UNCERTAINTY_ANALYSIS))
				CleanMUProblems();

			bool failed = false;

            if (!ValidateMURecorders())
                failed = true;

            if (!ValidateSensorsForMU())
                failed = true;

            if (!ValidateMUAmbTemp())
                failed = true;

            if (!ValidateMUSetpointStorage())
                failed = true;

            if (!ValidateMUCycleDetector())
                failed = true;


            if (failed)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Removes every MU problem type that the checks in this class can report; the error bits
		/// in ValidMUSettings are left as they are.
		/// </summary>
		public virtual void CleanMUProblems()
		{
            m_MUProblemContainer?.RemoveProblem(this, ProblemType.SETPOINT_DISABLED);
            m_MUProblemContainer?.RemoveProblem(this, ProblemType.NO_RECORDER_DEFINED);
            m_MUProblemContainer?.RemoveProblem(this, ProblemType.INCOMPATIBLE_RECORDER);
            m_MUProblemContainer?.RemoveProblem(this, ProblemType.NO_CYCLE_PROVIDER);
            m_MUProblemContainer?.RemoveProblem(this, ProblemType.WRONG_CYCLE_VALUE);
            m_MUProblemContainer?.RemoveProblem(this, ProblemType.INCOMPATIBLE_CYCLE_PROVIDER);
            RemoveProblem(ProblemType.INVALID_AMBTEMP_RANGE);
            m_MUProblemContainer?.RemoveProblem(this, ProblemType.INVALID_AMBTEMP_RANGE);
        }

        /// <summary>
        /// Empty here; the interface OnBeginDefer and OnEndDefer members forward to these so
        /// derived methods can hold back work while editing is in progress.
        /// </summary>
        protected virtual void OnBeginDefer() { }
		protected virtual void OnEndDefer() { }

        /// <summary>
        /// Empty by default; it runs when the optional-analysis list changes while direct torque
        /// control at zero speed is selected.
        /// </summary>
        protected virtual void ValidateDQ0Settings() { }
		#region IPWMeasurementMethod

		IPWMeasurementMethodInfo IPWMeasurementMethod.MeasurementMethodInfo
		{
			get { return _measurementMethodInfo; }
		}

		IPWConfigSetup IPWMeasurementMethod.ConfigSetup
		{
			get { return ConfigSetup; }
		}

		/// <summary>
		/// The WinForms control is cached and built again whenever it is missing or already
		/// disposed, so a caller that disposes it gets a new one on the next read.
		/// </summary>
		object IPWMeasurementMethod.ConnectionDiagram
		{
			get
			{
				if (_connectionDiagram == null || _connectionDiagram.IsDisposed)
				{
					_connectionDiagram = CreateConnectionDiagram();
				}
				return _connectionDiagram;
			}
		}

		IReadOnlyList<IPWFormulaOperation> IPWMeasurementMethod.Formulas
		{
			get
			{
				return _RTFDB_formulas;
			}
		}

		/// <summary>
		/// Switches to a new setup. The old setup is cleaned up, unhooked and disposed before the
		/// new one is created, hooked and announced. A null info leaves no setup: SetupChannels
		/// then returns at once and the harmonic selection ends up empty. After that, channels are
		/// renamed and the harmonic selection is refilled from the new setup.
		/// </summary>
		void IPWMeasurementMethod.CreateConfigSetup(IPWConfigSetupInfo configSetupInfo)
		{
			IPWConfigSetup oldSetup = _configSetup;
			if (oldSetup != null)
			{
				oldSetup.Cleanup();
			}
			// Unhooking before disposal stops late property changes from the old setup from
			// reaching OnConfigSetupPropertyChanged.
			UnhookConfig(oldSetup);
			oldSetup?.Dispose();
			oldSetup = null;

			_configSetup = configSetupInfo?.CreateSetup(this);
			HookConfig(_configSetup);
			NotifyPropertyChanged(nameof(IPWMeasurementMethod.ConfigSetup));


			SetupChannels(_configSetup);
			(this as IPWMeasurementMethod).InitializeHarmonicChannels();


			UpdateRecorder();					//this has to go before sensors are updated, otherwise the sensors do not get assigned properly to the recorder channels
			UpdateSensors();
		}

		/// <summary>
		/// Initializes the Selected Harmonics Channels based upon the Update Harmonics Setting in User Preferences.
		/// Essentially checks the User Preferences for the UpdateOnHarmonics setting and updates channels accordingly.
		/// Called when Measurement Method is created.
		/// </summary>
		void IPWMeasurementMethod.InitializeHarmonicChannels()
		{
			// The whole clear and refill runs between SuspendNotifications and
			// ResumeNotifications, and any earlier selection is replaced. Null entries from the
			// setup info are skipped in both loops.
			SelectedHarmonicsChannels.SuspendNotifications();
			SelectedHarmonicsChannels.Clear();

			// important to add Current Channels first!!!
			var list = _configSetup?.ConfigSetupInfo?.GetChannels(PWChannelType.CURRENT);
			if (list != null && list.Count > 0)
			{ 
				foreach (var channel in list)
				{ 
					if (channel != null)
					{
						SelectedHarmonicsChannels.Add(channel);
                    }
				}
			}

            // Voltages are added after all currents, so the currents occupy the first positions of
            // the selection.
            list = _configSetup?.ConfigSetupInfo?.GetChannels(PWChannelType.VOLTAGE);
            if (list != null && list.Count > 0)
            {
                foreach (var channel in list)
                {
                    if (channel != null)
                    {
                        SelectedHarmonicsChannels.Add(channel);
                    }
                }
            }
			SelectedHarmonicsChannels.ResumeNotifications();

		}

		/// <summary>
		/// Computed from the hardware manager and the current requirements on every read; null
		/// without a hardware manager.
		/// </summary>
		IReadOnlyList<IPWConfigSetupInfo> IPWMeasurementMethod.PossibleConfigSetups
		{
			get
			{
				return _powerWizardHardwareManager?.GetPossibleConfigurations(_setupRequirements);
			}
		}

		/// <summary>
		/// Call this method to inform the Measurement Method that editing has started.
		/// All changes that occur should be suspended until editing is ended (OnEndDefer).
		/// </summary>
		void IPWMeasurementMethod.OnBeginDefer()
		{
			OnBeginDefer();
		}

		/// <summary>
		/// Call this method when all changes are complete.
		/// The Measurement Method implementation can perform any deferred changes after this call.
		/// </summary>
		void IPWMeasurementMethod.OnEndDefer()
		{
			OnEndDefer();
		}

		/// <summary>
		/// Assigns only when the helper targets the real-time database; for a null helper or a
		/// non-real-time helper the target keeps its old value. The list overload below follows the
		/// same rule.
		/// </summary>
		internal static void StoreFormula(ref IPWFormulaInput input, IPWFormulaInput value, GenericFormulaHelper formulaHelper)
		{
			if (formulaHelper?.IsRTFDB == true)
			{
				input = value;
			}
		}

		internal static void StoreFormula(ref List<IPWFormulaInput> inputs, List<IPWFormulaInput> values, GenericFormulaHelper formulaHelper)
		{
			if (formulaHelper?.IsRTFDB == true)
			{
				inputs = values;
			}
		}

		/// <summary>
		/// Builds formulas for one database. For the real-time database the previous operations and
		/// MU providers are unregistered and disposed first, and the new ones are registered at the
		/// end. For the other database only the active power input is stored, and the returned
		/// operations are dropped. When the setup has no database for the flag, nothing changes,
		/// including the registrations.
		/// </summary>
		void IPWMeasurementMethod.GenerateFormulas(IPWCycleProvider cycleProvider, bool rtfdb, Dictionary<string, Dictionary<string, string>> userDefinedFormulas)
		{
			IPWFormulaDatabase formulaDatabase = ConfigSetup?.GetDatabase(rtfdb);
			if (formulaDatabase == null)
			{
				return;
			}

			if (rtfdb)
			{
				// Both old lists leave the slicer before anything new is created, so old and new
				// providers are never registered at the same time.
				this.UnregisterDataProviders(_dataSlicer, _RTFDB_formulas);
                this.UnregisterDataProviders(_dataSlicer, _muDataProviders);                // moved up to cleanup before new ones are registered by 'this.RegisterDataProviders'

                _RTFDB_formulas?.Dispose();                                                 // dispose the old formulas to clean up
				_RTFDB_formulas = null;
				CleanupRTFDBFormulas();

				if (!_optionalFormulas.Contains(PWOptionalFormulas.PW_MEASUREMENT_UNCERTAINTY_ANALYSIS))
                    CleanMUProblems();
			}

			// Missing or surplus channels store empty results instead of calling CreateFormulas.
			if (RequiredChannelsPresent())
			{
				IReadOnlyList<IPWFormulaOperation> formulas = CreateFormulas(formulaDatabase, cycleProvider, userDefinedFormulas, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos);
				if (rtfdb)
				{
					_RTFDB_formulas = formulas;
					_possibleMainMeterConfigSetupInfos = possibleMainMeterConfigSetupInfos;
					_activePowerRTFDB = activePower;

					// CreateMUDataProviders first runs all MU checks, so ValidMUSettings matches
					// the new setup before the providers are chosen.
					_muDataProviders = CreateMUDataProviders(_activePowerRTFDB);
				}
				else
				{
                    _activePowerFDB = activePower;
                }
			}
			else
            {
				if (rtfdb)
				{
                    _RTFDB_formulas = new List<IPWFormulaOperation>();
                    _possibleMainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();
                    _activePowerRTFDB = null;
				}
				else
				{
                    _activePowerFDB = null;
                }
			}

			// Registration skips providers that have no name or are not enabled. Formulas
			// listeners are notified even when the new list is empty.
			if(rtfdb)
			{
                this.RegisterDataProviders(_dataSlicer, _RTFDB_formulas);
                this.RegisterDataProviders(_dataSlicer, _muDataProviders);

                NotifyPropertyChanged(nameof(IPWMeasurementMethod.Formulas));
			}
		}

        /// <summary>
        /// Clears MU problems when MU analysis is not selected, even when the method then returns
        /// early.
        /// </summary>
        void IPWMeasurementMethod.ClearFormulas(bool rtfdb)
		{
			if (!_optionalFormulas.Contains(PWOptionalFormulas.PW_MEASUREMENT_UNCERTAINTY_ANALYSIS))
				CleanMUProblems();

            IPWFormulaDatabase database = ConfigSetup?.GetDatabase(rtfdb);
			// An empty or null real-time formula list returns early only for the real-time
			// database.
			if (database == null || (rtfdb && (_RTFDB_formulas == null || _RTFDB_formulas.Count == 0)))
			{
				return;
			}

			if (rtfdb)
			{
				this.UnregisterDataProviders(_dataSlicer, _RTFDB_formulas);
				this.UnregisterDataProviders(_dataSlicer, _muDataProviders);
			}

			// The region removal is queued for either database, but the real-time lists and MU
			// providers are replaced by empty ones only when rtfdb is true.
			RemoveFormulas(database);
			if (rtfdb)
			{
				_RTFDB_formulas = new List<IPWFormulaOperation>();
				_possibleMainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();
				_activePowerRTFDB = null;

                _muDataProviders = new List<IPWDataProvider>();
				NotifyPropertyChanged(nameof(IPWMeasurementMethod.Formulas));
			}
			else
				_activePowerFDB = null;
		}

		IReadOnlyList<IPWDataProvider> IPWMeasurementMethod.RegisteredDataProviders => _dataSlicer?.RegisteredDataProviders;

		IPWDataSlicer IPWMeasurementMethod.DataSlicer
		{
			get { return _dataSlicer; }
		}

		/// <summary>
		/// True selects the real-time active power. Both values are null before the first
		/// generation, after clearing, or when required channels are missing.
		/// </summary>
		IPWFormulaInput IPWMeasurementMethod.GetActivePower(bool rtfdb)
		{
			return rtfdb ? _activePowerRTFDB : _activePowerFDB;
		}

		IReadOnlyList<PWOptionalFormulas> IPWMeasurementMethod.PossibleOptionalFormulas
		{
			get
			{
				return GetPossibleOptionalFormulas();
			}
		}

		/// <summary>
		/// Created on first read from the preference defaults intersected with the possible
		/// analyses, then hooked for change events. Example: defaults {A, B} and possible {B, C}
		/// give {B}. The order follows the defaults, and duplicates drop out.
		/// </summary>
		RangeObservableCollection<PWOptionalFormulas> IPWMeasurementMethod.OptionalFormulas
		{
			get
			{
				if (_optionalFormulas == null)
				{
					_optionalFormulas = new RangeObservableCollection<PWOptionalFormulas>(Preferences.Instance.OptionalFormulasDefault.Intersect<PWOptionalFormulas>(GetPossibleOptionalFormulas()));
					HookOptionalFormulas(_optionalFormulas);
				}

				return _optionalFormulas;
			}
		}

		/// <summary>
		/// Default fundamental frequency for harmonics; a deserialized value replaces it.
		/// </summary>
		private double _harmonicsRatedFundamentalFrequency = 50;

		double IPWMeasurementMethod.HarmonicsRatedFundamentalFrequency
		{
			get { return HarmonicsRatedFundamentalFrequency; }
			set { HarmonicsRatedFundamentalFrequency = value; }
		}
		protected double HarmonicsRatedFundamentalFrequency
		{
			get { return _harmonicsRatedFundamentalFrequency; }
			// An equal value returns early, so no change notification is raised for it.
			set
			{
				if (_harmonicsRatedFundamentalFrequency == value)
				{
					return;
				}
                 
                _harmonicsRatedFundamentalFrequency = value;
                NotifyPropertyChanged(nameof(HarmonicsRatedFundamentalFrequency));
            }
		}

		RangeObservableCollection<IPWFormulaInput> IPWMeasurementMethod.SelectedHarmonicsFormulas
		{
			get { return SelectedHarmonicsFormulas; }
		}

		RangeObservableCollection<IPWChannel> IPWMeasurementMethod.SelectedHarmonicsChannels
		{
			get { return SelectedHarmonicsChannels; }
		}

		/// <summary>
		/// Returns the stored formula collection when there is one. Otherwise a new collection is
		/// built from the selected channels on every read, each channel cast to a formula input
		/// (null when it is not one). That collection is not stored, so items added to it are not
		/// kept.
		/// </summary>
		protected RangeObservableCollection<IPWFormulaInput> SelectedHarmonicsFormulas
		{
			get
			{
				if (_selectedHarmonicsFormulas != null)
				{
					return _selectedHarmonicsFormulas;
				}

				RangeObservableCollection<IPWFormulaInput> selectedFormulas = new RangeObservableCollection<IPWFormulaInput>();
				foreach (IPWChannel channel in SelectedHarmonicsChannels)
				{
					selectedFormulas.Add(channel as IPWFormulaInput);
				}

				return selectedFormulas;
			}
			private set
			{
				if (_selectedHarmonicsFormulas == value)
				{
					return;
				}

				_selectedHarmonicsFormulas = value;
			}
		}

		/// <summary>
		/// The field is set before AttachChannels runs, so AttachChannels, which reads this
		/// property again, gets the new collection instead of recursing.
		/// </summary>
		protected RangeObservableCollection<IPWChannel> SelectedHarmonicsChannels
		{
			get
			{
				if (_selectedHarmonicsChannels == null)
				{
					_selectedHarmonicsChannels = new RangeObservableCollection<IPWChannel>();
					AttachChannels();
				}
				return _selectedHarmonicsChannels;
			}
		}

		IPWHardwareManager IPWMeasurementMethod.PowerWizardChannelManager
		{
			get { return _powerWizardHardwareManager; }
		}

		IPWConfigurationSetupRequirements IPWMeasurementMethod.Requirements
		{
			get { return _setupRequirements; }
		}

		bool IPWMeasurementMethod.Valid
		{
			get { return Valid; }
		}
		/// <summary>
		/// Here would be the place for additional "does not blend with set" checks (temperature, cycle settings, units, etc)
		/// </summary>
		private bool Valid
		{
			// False without a config setup or when the setup reports itself invalid;
			// InvalidReasons turns the same condition into its single message.
			get
			{
				if (_configSetup == null)
				{
					return false;
				}

				if (!_configSetup.Valid)
				{
					return false;
				}

				return true;
			}
		}

		IReadOnlyCollection<string> IPWMeasurementMethod.InvalidReasons
		{
			get
			{
				List<string> invalidReasons = new List<string>();
				if (_configSetup == null || !_configSetup.Valid)
				{
					invalidReasons.Add(Resources.IDS_ERROR_NO_VALID_CHANNEL_SELECTION);
				}

				return invalidReasons;
			}
		}

		IReadOnlyList<IPWMainMeterConfigSetupInfo> IPWMeasurementMethod.PossibleMainMeterConfigSetups
		{
			get { return _possibleMainMeterConfigSetupInfos; }
		}

		IPWMeasurementPoint IPWMeasurementMethod.MeasurementPoint
		{
			get { return Parent; }
		}

		/// <summary>
		/// Order matters. The setup info first reattaches its channels from the map. Then the
		/// selected harmonic formulas are rebuilt from the map for each unresolved channel ID.
		/// Finally the unresolved IDs are matched against the live hardware channels again.
		/// </summary>
		void IPWMeasurementMethod.ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig)
		{
			ConfigSetup?.ConfigSetupInfo?.ReAttachChannels(channelConfig);
			AttachChannels(channelConfig);
			AttachChannels();
		}

		/// <summary>
		/// Returns the first MU provider when it implements IPWMUDataProvider; otherwise null, also
		/// when the list is null or empty.
		/// </summary>
		IPWMUDataProvider IPWMeasurementMethod.MUDataProvider
		{
			get
			{
				if (_muDataProviders != null && _muDataProviders.Count > 0)
				{
					return _muDataProviders[0] as IPWMUDataProvider;
				}
				return null;
			}
		}

		void IPWMeasurementMethod.NotifyNonCompanionChannels(IPWConfigSetup configSetup)
		{
            NotifyNonCompanionChannels(configSetup);
        }


		#endregion

		#region IDeserializationCallback Members

		/// <summary>
		/// Runs after the serialization constructor and finishes what it leaves out: the method
		/// info, the hooks, the slicer and the problem container. Saved harmonic IDs are then
		/// resolved against the hardware manager, and channels are renamed from the parent
		/// identifier.
		/// </summary>
		void IDeserializationCallback.OnDeserialization(object sender)
		{
			if (IsDisposed || IsDisposing)
			{
				return;
			}

			// Reset properties that should not be serialized.
			_measurementMethodInfo = FindInfoByType();

			// Construct object.
			Construct();

			// If channels are already setup, attach formulas to the channels.
			// (Make this a method of the measurement method.)
			AttachChannels();
			SetupChannels(_configSetup);
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Keys shared by the serialization constructor and GetObjectData; changing a key on one
		/// side only stops that value from being read back.
		/// </summary>
		const string serConfigSetup = "MeasurementMethod.ConfigSetup";
		const string serPowerWizardChannelSetupManager = "MeasurementMethod.PowerWizardChannelSetupManager";
		const string serParent = "MeasurementMethod.Parent";
		const string serSetupRequirements = "MeasurementMethod.SetupRequirements";
		const string serOptionalFormulas = "MeasurementMethod.OptionalFormulas";
		const string serSelectedHarmonicsChannels = "MeasurementMethod.SelectedHarmonicsChannels";
		const string serHarmonicsRatedFundamentalFrequency = "MeasurementMethod.HarmonicsRatedFundamentalFrequency";
		const string serMUUserSettings_MinAmbTemp = "MeasurementMethod.MinAmbientTemp";
		const string serMUUserSettings_MaxAmbTemp = "MeasurementMethod.MaxAmbientTemp";
		const string serMUUserSettings_ShareAmbTemp = "MeasurementMethod.ShareAmbientTemp";

		/// <summary>
		/// Restores fields from the stream but does not call Construct or resolve channels;
		/// OnDeserialization does that. The method info is not read here, and a setup of type
		/// ConfigSetup is given this object back as its method.
		/// </summary>
		protected MeasurementMethod(SerializationInfo info, StreamingContext context)
		{
			_configSetup = SerializationHelper.GetValue<IPWConfigSetup>(info, serConfigSetup, _configSetup);
			_powerWizardHardwareManager = SerializationHelper.GetValue<IPWHardwareManager>(info, serPowerWizardChannelSetupManager, _powerWizardHardwareManager);
			_parent = SerializationHelper.GetValue<IPWMeasurementPoint>(info, serParent, _parent);
			_setupRequirements = SerializationHelper.GetValue<IPWConfigurationSetupRequirements>(info, serSetupRequirements, _setupRequirements);
			// Saved optional formulas replace the lazy defaults, and the change hook is attached
			// to them here.
			var optionalAnalysis = SerializationHelper.GetValue(info, serOptionalFormulas, new List<PWOptionalFormulas>());
			if (optionalAnalysis != null)
			{
				_optionalFormulas = new RangeObservableCollection<PWOptionalFormulas>(optionalAnalysis);
				HookOptionalFormulas(_optionalFormulas);
			}

			ConfigSetup configSetup = _configSetup as ConfigSetup;
			if (configSetup != null)
			{
				configSetup.SetMeasurementMethod(this);
			}

			// Only channel IDs are restored here; AttachChannels later turns the IDs that the
			// hardware manager knows into live channels.
			_selectedHarmonicsChannelIDs = ConfigSetupInfo.Deserialize(info, serSelectedHarmonicsChannels);

			_harmonicsRatedFundamentalFrequency = SerializationHelper.GetValue<double>(info, serHarmonicsRatedFundamentalFrequency, _harmonicsRatedFundamentalFrequency);
            // Hooked here because the setup is read straight into the field instead of going
            // through CreateConfigSetup.
            HookConfig(_configSetup);

            m_minAmbTemp = SerializationHelper.GetValue<double>(info, serMUUserSettings_MinAmbTemp, m_minAmbTemp);
            m_maxAmbTemp = SerializationHelper.GetValue<double>(info, serMUUserSettings_MaxAmbTemp, m_maxAmbTemp);
            m_ShareAmbientTemp = SerializationHelper.GetValue<bool>(info, serMUUserSettings_ShareAmbTemp, m_ShareAmbientTemp);
        }

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			GetObjectData(info, context);
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		[PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(serConfigSetup, _configSetup, typeof(IPWConfigSetup));
			info.AddValue(serPowerWizardChannelSetupManager, _powerWizardHardwareManager, typeof(IPWHardwareManager));
			info.AddValue(serParent, _parent, typeof(IPWMeasurementPoint));
			info.AddValue(serSetupRequirements, _setupRequirements, typeof(IPWConfigurationSetupRequirements));
			info.AddValue(serOptionalFormulas, new List<PWOptionalFormulas>((this as IPWMeasurementMethod).OptionalFormulas), typeof(List<PWOptionalFormulas>));
			ConfigSetupInfo.Serialize(info, new List<IPWChannel>(SelectedHarmonicsChannels), _selectedHarmonicsChannelIDs, serSelectedHarmonicsChannels);
			info.AddValue(serHarmonicsRatedFundamentalFrequency, _harmonicsRatedFundamentalFrequency, typeof(double));

            info.AddValue(serMUUserSettings_MinAmbTemp, m_minAmbTemp, typeof(double));
            info.AddValue(serMUUserSettings_MaxAmbTemp, m_maxAmbTemp, typeof(double));
            info.AddValue(serMUUserSettings_ShareAmbTemp, m_ShareAmbientTemp, typeof(bool));

        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Backing event for IPWDisposing.Disposing, raised from DisposeInternal.
        /// </summary>
        event EventHandler _disposing;
        event EventHandler IPWDisposing.Disposing
        {
            add { _disposing += value; }
            remove { _disposing -= value; }
        }

        private void NotifyDisposing()
        {
            _disposing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Teardown runs in a fixed order. The real-time region removal is queued, Disposing
        /// subscribers are told, then the non-real-time region is queued. Next, providers are
        /// unregistered and every hook made by this class is removed. Then owned objects are
        /// disposed: formulas, setup, requirements, diagram, slicer and unresolved IDs. Last, this
        /// object leaves its parent problem provider.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
				ConfigSetup?.GetDatabase(true)?.AddRegionToRemove(Identifier);
                NotifyDisposing();
				ConfigSetup?.GetDatabase(false)?.AddRegionToRemove(Identifier);

                // Unregistering has to happen while _dataSlicer and the formula list still exist,
                // because both are disposed or set to null further down.
                this.UnregisterDataProviders(_dataSlicer, _RTFDB_formulas);

                UnhookPowerWizardChannelManager(_powerWizardHardwareManager);
				UnhookMeasurementPoint(_parent);
				UnhookConfig(_configSetup);
				UnhookDataSlicer(_dataSlicer);
				UnhookOptionalFormulas(_optionalFormulas);

				this._activePowerRTFDB = null;
				this._activePowerFDB = null;

				_RTFDB_formulas?.Dispose();
				_RTFDB_formulas = null;

				_possibleMainMeterConfigSetupInfos = null;

                this.UnregisterDataProviders(_dataSlicer, _muDataProviders);
                // The setpoint manager is a shared instance, so it would keep calling this
                // disposed object if the handler were not removed.
                UnhookSetpointManager(_setpointManager);
                _muDataProviders = null;
                _setpointManager = null;

                _configSetup?.Dispose();
				_configSetup = null;
				// The requirements object handed in from outside is disposed here too, so its
				// owner must not reuse it.
				_setupRequirements?.Dispose();
				_setupRequirements = null;
				_measurementMethodInfo = null;
				_powerWizardHardwareManager = null;

				_connectionDiagram?.Dispose();
				_connectionDiagram = null;

				_dataSlicer?.Dispose();
				_dataSlicer = null;

				_selectedHarmonicsChannels?.Clear();
				_selectedHarmonicsChannelIDs?.Dispose();

                CleanupRTFDBFormulas();
                CleanMUProblems();
                m_MUProblemContainer?.Dispose();
                m_ProblemProviderParent?.RemoveChildProblemProvider(this);
                m_ProblemProviderParent = null;
            }

            base.DisposeInternal(disposing);
        }
        #endregion


        //! IMUCommonUserSettings IMPLEMENTATION
        #region IMUCommonUserSettings Implementation

        double IMUCommonUserSettings.MinAmbientTemp
        {
            get => this.m_minAmbTemp;
            // Any real change revalidates the range at once. Example: with min 0 and max 0,
            // setting min to 20 sets the AmbTemp error bit; raising max to 60 then clears it.
            set
            {
                if (this.m_minAmbTemp != value)
                {
                    this.m_minAmbTemp = value;
                    ValidateMUAmbTemp();
                }
            }
        }

        double IMUCommonUserSettings.MaxAmbientTemp
        {
            get => this.m_maxAmbTemp;
            set
            {
                if (this.m_maxAmbTemp != value)
                {
                    this.m_maxAmbTemp = value;
                    ValidateMUAmbTemp();
                }
            }
        }

        /// <summary>
        /// Turning sharing off while MU analysis is not selected resets both limits to 0. The
        /// revalidation that follows then fails because 0 is not above 0, which sets the AmbTemp
        /// error bit.
        /// </summary>
        public bool ShareAmbientTemp
        {
            get => this.m_ShareAmbientTemp;
            set
            {
                if (this.m_ShareAmbientTemp != value)
                {
                    this.m_ShareAmbientTemp = value;
                    if (m_ShareAmbientTemp == false && _optionalFormulas.Contains(PWOptionalFormulas.PW_MEASUREMENT_UNCERTAINTY_ANALYSIS) == false)
                    {
                        this.m_maxAmbTemp = 0;
                        this.m_minAmbTemp = 0;
                    }
                    ValidateMUAmbTemp();
                }
            }
        }

        MUErrors IMUCommonUserSettings.ValidMUUserSettings
        { 
            // Masks ValidMUSettings with a fixed bit mask so only those error bits show through
            // this interface; assigning the property throws NotSupportedException.
            get => this.ValidMUSettings & (MUErrors)0x2000D;
            set => throw new NotSupportedException();
        }

        #endregion

        //! IMUSETTINGS IMPLEMENTATION
        #region IMUSettings Implementation

        protected Dictionary<PWSignalType, IReadOnlyList<RecorderType>> MURecorders { get; set; } // this contains the types of the recorders
		Dictionary<PWSignalType, IReadOnlyList<RecorderType>> IMUSettings.MURecorders => this.MURecorders;

        protected Dictionary<PWSignalType, IReadOnlyList<string>> RecordersName { get; set; }       // This contains the Part Numbers of the recorders
		Dictionary<PWSignalType, IReadOnlyList<string>> IMUSettings.RecorderName => this.RecordersName;


        protected Dictionary<PWSignalType, IReadOnlyList<IBaseSensor>> Sensors { get; set; } // This contains the sensor settings for every PW Channel Type
		Dictionary<PWSignalType, IReadOnlyList<IBaseSensor>> IMUSettings.Sensors => this.Sensors;

		protected Dictionary<PWSignalType, IReadOnlyList<string>> SensorsNames { get; set; }      // This contains the sensor names for every PW Channel Type
		Dictionary<PWSignalType, IReadOnlyList<string>> IMUSettings.SensorsNames => this.SensorsNames;

		/// <summary>
		/// Read from the parent measurement point on every access.
		/// </summary>
		IPWCycleProvider IMUSettings.CycleProvider { get => Parent.CycleProvider; }

        #region Recorder validation
        /// <summary>
        /// PhaseSide is 1-based: side 2 reads index 1 of the list for the signal type. A missing
        /// setup, dictionary or list, a list that is too short (side 2 with one entry) or a None
        /// entry gives NO_RECORDER_DEFINED; unknown gives INCOMPATIBLE_RECORDER. PhaseSide must be
        /// at least 1, because a lower value gives a negative index.
        /// </summary>
        public virtual bool ValidatePhaseSideMURecorder(PWSignalType SignalType, Int32 PhaseSide, out ProblemType? Reason)
        {
            Reason = null;
            if (ConfigSetup == null)
            {
                Reason = ProblemType.NO_RECORDER_DEFINED;
                return false;
            }
            if (MURecorders == null)
            {
                Reason = ProblemType.NO_RECORDER_DEFINED;
                return false;
            }

            Int32 index = PhaseSide - 1;
            if (MURecorders.TryGetValue(SignalType, out IReadOnlyList<RecorderType> Recorders))
            {
                if (Recorders.Count <= index || Recorders[index] == RecorderType.None)
                {
                    Reason = ProblemType.NO_RECORDER_DEFINED;
                    return false;
                }
                else if (Recorders[index] == RecorderType.unknown)
                {
                    Reason = ProblemType.INCOMPATIBLE_RECORDER;
                    return false;
                }
            }
            else
            {
                // no list => no recorder defined for this side
                Reason = ProblemType.NO_RECORDER_DEFINED;
                return false;
            }

            return true;
        }
        #endregion


        MUErrors _validMUSettings;
        /// <summary>
        /// A bit set of MU errors, where none lets MU data providers run. Any change to a value
        /// other than none unregisters the MU providers, and a change to none rebuilds them from
        /// the real-time active power and registers them. Under the notification rule below, going
        /// from none to AmbTemp notifies, but going from AmbTemp to AmbTemp plus SetpointDisabled
        /// does not.
        /// </summary>
        public MUErrors ValidMUSettings
        {
            get => this._validMUSettings;
            set
            {
                if (value != this._validMUSettings)
                {
					// Worked out before the field is overwritten, because the old value is needed
					// to detect a transition to or from none.
					bool changed = false;
					if (value == MUErrors.none || this._validMUSettings == MUErrors.none)
						changed = true;

                    this._validMUSettings = value;

                    if (value != MUErrors.none)
                    {
                        this.UnregisterDataProviders(_dataSlicer, _muDataProviders);
                    }
                    else
                    {
                        _muDataProviders = CreateMUDataProviders(_activePowerRTFDB);
                        this.RegisterDataProviders(_dataSlicer, _muDataProviders);
                    }

					if(changed)
						this.NotifyPropertyChanged(nameof(IMUSettings.ValidMUSettings)); // notify only when we have a transition to or from no error
                }
            }
        }
        #endregion

		/// <summary>
		/// Returns the first available info whose method type equals this object's exact runtime
		/// type, so a base or derived type does not match. Returns null when the chain to the
		/// factory is broken or no entry matches.
		/// </summary>
		private IPWMeasurementMethodInfo FindInfoByType()
		{
			IPWMeasurementMethodFactory measurementMethodFactory = GetMeasurementMethodFactory();
			if (measurementMethodFactory == null)
			{
				return null;
			}

			IReadOnlyList<IPWMeasurementMethodInfo> availableMeasurementMethods = measurementMethodFactory.GetAvailableMeasurementMethodInfo();
			foreach (IPWMeasurementMethodInfo measurementMethodInfo in availableMeasurementMethods)
			{
				if (measurementMethodInfo.MeasurementMethodType == this.GetType())
				{
					return measurementMethodInfo;
				}
			}

			return null;
		}

		/// <summary>
		/// Follows measurement point, block connector, block and diagram to the setup; a null at
		/// any step returns null.
		/// </summary>
		internal IPWSetup GetPowerWizardSetup()
		{
            if (_parent == null)
                return null;

            IPWBlockConnector blockConnector = _parent.Parent;
			if (blockConnector == null)
            {
                return null;
            }

            IPWBlock block = blockConnector.Block;
			if (block == null)
            {
                return null;
            }

            IPWDiagram diagram = block.Diagram;
			if (diagram == null)
            {
                return null;
            }

            IPWSetup powerWizardSetup = diagram.PowerWizardSetup;
			if (powerWizardSetup == null)
            {
                return null;
            }

            return powerWizardSetup;
		}

		private IPWMeasurementMethodFactory GetMeasurementMethodFactory()
		{
			IPWSetup powerWizardSetup = GetPowerWizardSetup();
			if (powerWizardSetup == null)
			{
				return null;
			}
			return powerWizardSetup.MeasurementMethodFactory;
		}

		/// <summary>
		/// Shared by both ways of construction. It creates the problem container, registers as a
		/// child of the MU problem provider from the factory, and takes the shared setpoint
		/// manager. It builds a data slicer over the hardware manager, passing null when the
		/// manager is not an IPWAdditionalDataProvider. It hooks every source and matches the
		/// slicer to the current acquisition state.
		/// </summary>
		private void Construct()
		{
            m_MUProblemContainer = new ProblemContainer(this, Name);

            MeasurementUncertaintyProblemProvider parent2 = MeasurementUncertaintyProblemProviderFactory.Create();
            m_ProblemProviderParent = parent2;
            if (m_ProblemProviderParent != null)
                m_ProblemProviderParent.AddChildProblemProvider(this);

			_setpointManager = SetpointManager.Instance;

            _dataSlicer = new PowerWizardDataSlicer(_powerWizardHardwareManager as IPWAdditionalDataProvider);
			HookDataSlicer(_dataSlicer);

			HookMeasurementPoint(_parent);
			HookPowerWizardChannelManager(_powerWizardHardwareManager);
			HookSetpointManager(_setpointManager);



			if (_powerWizardHardwareManager != null)
			{
				SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
			}
		}

		/// <summary>
		/// Renames current, voltage, torque and speed channels from the parent identifier and
		/// refreshes recorder data. Electrical methods also get warnings about mismatched current
		/// and voltage pairs; a null setup does nothing.
		/// </summary>
		protected virtual void SetupChannels(IPWConfigSetup configSetup)
		{
			if (configSetup == null)
			{
				return;
			}

			SetupCurrentChannelNames(configSetup);

			SetupVoltageChannelNames(configSetup);

			SetupTorqueChannelNames(configSetup);

			SetupSpeedChannelNames(configSetup);

			UpdateRecorder();

			if (this is IPWElectricalMeasurementMethod)
			{
				NotifyNonCompanionChannels(configSetup);
			}
		}

		/// <summary>
		/// Warns only for a valid setup with nonzero currents and voltages in equal numbers.
		/// Channels are paired by index, and one message box appears for each pair that is on the
		/// same fast recorder type and not marked as companions.
		/// </summary>
		private void NotifyNonCompanionChannels(IPWConfigSetup configSetup)
		{
			if (configSetup == null || !Valid)
			{
				return;
			}

			IReadOnlyList<IPWChannel> currents = configSetup.GetChannels(PWChannelType.CURRENT, true);
			IReadOnlyList<IPWChannel> voltages = configSetup.GetChannels(PWChannelType.VOLTAGE, true);
			if (currents.Count <= 0 || voltages.Count <= 0)
			{
				return;
			}

			if (currents.Count == voltages.Count)
			{
				for (int iIndex = 0; iIndex < currents.Count; iIndex++)
				{
					if (currents[iIndex] == null)
					{
						continue;
					}
					if (voltages[iIndex] == null)
					{
						continue;
					}

					string currentRecorderType = currents[iIndex].RecorderType;
					string voltageRecorderType = voltages[iIndex].RecorderType;
					if (currentRecorderType != voltageRecorderType)
					{
						continue;
					}
					// Only the three listed fast recorder part numbers are checked; other
					// recorders are never reported.
					if (currentRecorderType != CtrlRecorderPartNumberType.GN310_FAST.ToString() &&
						currentRecorderType != CtrlRecorderPartNumberType.GN610_FAST.ToString() &&
						currentRecorderType != CtrlRecorderPartNumberType.GN610_FAST_PLUS.ToString())
					{
						continue;
					}
					// The companion name is checked in both directions, so a link recorded on
					// either channel of the pair is enough.
					if (currents[iIndex].CompanionChannelName.Equals(voltages[iIndex].Name) ||
						voltages[iIndex].CompanionChannelName.Equals(currents[iIndex].Name))
					{
						continue;
					}

					string msg = string.Format(Resources.IDS_NONCOMPANION_CHANNELS_MESSAGE, currents[iIndex].Name, voltages[iIndex].Name, _parent?.Identifier);

					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.MessageBox, Resources.IDS_NONCOMPANION_CHANNELS_CAPTION, msg, msg);
				}
			}
		}

		/// <summary>
		/// Names currents from the parent identifier with unit A. Example: three currents under
		/// point MP1 become MP1.i_1, MP1.i_2 and MP1.i_3 with colors for three phases, while a
		/// single current becomes MP1.i. Entries that are not current channels are skipped.
		/// </summary>
		private void SetupCurrentChannelNames(IPWConfigSetup configSetup)
		{
			if (configSetup == null)
			{
				return;
			}

			IReadOnlyList<IPWChannel> currents = configSetup.GetChannels(PWChannelType.CURRENT, true);
			if (currents == null)
			{
				return;
			}

			if (currents.Count > 1)
			{
				for (int m_iChannelIndex = 0; m_iChannelIndex < currents.Count; m_iChannelIndex++)
				{
					(currents[m_iChannelIndex] as IPWCurrentChannel)?.SetSettings(true, string.Format("{0}.i_{1}", _parent?.Identifier, m_iChannelIndex + 1), "A", PowerWizardColors.GetCurrentNPhase(m_iChannelIndex + 1, currents.Count));
				}
			}
			else if (currents.Count == 1)
				(currents[0] as IPWCurrentChannel)?.SetSettings(true, _parent?.Identifier + ".i", "A", PowerWizardColors.GetCurrentNPhase(1, 1));
		}

        /// <summary>
        /// Suffix for a 0-based voltage index when there is more than one voltage: index 0 gives
        /// u_1. A single voltage always uses u, without calling this.
        /// </summary>
        protected virtual string GetVoltageChannelName(int index)
        {
           return string.Format("u_{0}", index + 1);
        }

		private void SetupVoltageChannelNames(IPWConfigSetup configSetup)
		{
			if (configSetup == null)
			{
				return;
			}

			IReadOnlyList<IPWChannel> voltages = configSetup.GetChannels(PWChannelType.VOLTAGE, true);
			if (voltages == null)
			{
				return;
			}

			if (voltages.Count > 1)
			{
				for (int m_iChannelIndex = 0; m_iChannelIndex < voltages.Count; m_iChannelIndex++)
				{
                    (voltages[m_iChannelIndex] as IPWVoltageChannel)?.SetSettings(true, _parent?.Identifier + "." + GetVoltageChannelName(m_iChannelIndex), "V", PowerWizardColors.GetVoltageNPhase(m_iChannelIndex + 1, voltages.Count));
				}
			}
			else if (voltages.Count == 1)
				(voltages[0] as IPWVoltageChannel)?.SetSettings(true, _parent?.Identifier + ".u", "V", PowerWizardColors.GetVoltageNPhase(1, 1));
		}

		/// <summary>
		/// Digital torque channels on CH4 are named M and their raw pulse channel Torque_Raw, with
		/// _n suffixes when CH4 has more than one entry; analog torque channels on CH6 become M or
		/// M_n. The suffix decision counts the whole list, including entries of other types. A null
		/// list skips its loop, because the lifted comparison with null is false.
		/// </summary>
		private void SetupTorqueChannelNames(IPWConfigSetup configSetup)
		{
			if (configSetup == null)
			{
				return;
			}


			IReadOnlyList<IPWChannel> CH4s = configSetup.GetChannels(PWChannelType.CH4, true);

			for (int iIndex = 0; iIndex < CH4s?.Count; iIndex++)
			{
				if (CH4s[iIndex] is IPWDigitalTorqueChannel digitalTorqueChannel)
				{
					string torquechannelname = CH4s.Count == 1 ? _parent?.Identifier + ".M" : string.Format("{0}.M_{1}", _parent?.Identifier, iIndex + 1);
					digitalTorqueChannel?.SetSettings(true, torquechannelname, "Nm", PowerWizardColors.TORQUE_1);

					string rawpulschannelname = CH4s.Count == 1 ? _parent?.Identifier + ".Torque_Raw" : string.Format("{0}.Torque_Raw_{1}", _parent?.Identifier, iIndex + 1);
					digitalTorqueChannel?.Raw_Pulse_Channel?.SetSettings(true, rawpulschannelname, PowerWizardColors.TORQUE_1);
				}
			}

			IReadOnlyList<IPWChannel> CH6s = configSetup.GetChannels(PWChannelType.CH6, true);

			for (int iIndex = 0; iIndex < CH6s?.Count; iIndex++)
			{
				if (CH6s[iIndex] is IPWAnalogTorqueChannel analogTorqueChannel)
				{
					string torquechannelname = CH6s.Count == 1 ? _parent?.Identifier + ".M" : string.Format("{0}.M_{1}", _parent?.Identifier, iIndex + 1);
					analogTorqueChannel?.SetSettings(true, torquechannelname, "Nm", PowerWizardColors.TORQUE_1);
				}
			}
		}

		/// <summary>
		/// Digital speed channels on CH3 name the angle y and the pulse channels rpm_A, rpm_B and
		/// rpm_Ref; analog speed channels on CH5 become n with unit RPM. Each name gets an _n
		/// suffix when its list holds more than one entry.
		/// </summary>
		private void SetupSpeedChannelNames(IPWConfigSetup configSetup)
		{
			if (configSetup == null)
			{
				return;
			}



			IReadOnlyList<IPWChannel> CH3s = configSetup.GetChannels(PWChannelType.CH3, true);

			for (int iIndex = 0; iIndex < CH3s?.Count; iIndex++)
			{
				if (CH3s[iIndex] is IPWDigitalSpeedChannel digitalSpeedChannel)
				{
					string posAnglechannelname = CH3s.Count == 1 ? _parent?.Identifier + ".y" : string.Format("{0}.y_{1}", _parent?.Identifier, iIndex + 1);
					digitalSpeedChannel?.SetSettings(true, posAnglechannelname, "degree", PowerWizardColors.ANGLE_1);

					string A_Pulse_channelname = CH3s.Count == 1 ? _parent?.Identifier + ".rpm_A" : string.Format("{0}.rpm_A_{1}", _parent?.Identifier, iIndex + 1);
					digitalSpeedChannel?.A_Pulse_Channel?.SetSettings(true, A_Pulse_channelname, PowerWizardColors.RPM_1);

					string B_Pulse_channelname = CH3s.Count == 1 ? _parent?.Identifier + ".rpm_B" : string.Format("{0}.rpm_B_{1}", _parent?.Identifier, iIndex + 1);
					digitalSpeedChannel?.B_Pulse_Channel?.SetSettings(true, B_Pulse_channelname, PowerWizardColors.RPM_1);

					string Ref_Pulse_channelname = CH3s.Count == 1 ? _parent?.Identifier + ".rpm_Ref" : string.Format("{0}.rpm_Ref_{1}", _parent?.Identifier, iIndex + 1);
					digitalSpeedChannel?.Ref_Pulse_Channel?.SetSettings(true, Ref_Pulse_channelname, PowerWizardColors.RPM_1);
				}
			}

			IReadOnlyList<IPWChannel> CH5s = configSetup.GetChannels(PWChannelType.CH5, true);

			for (int iIndex = 0; iIndex < CH5s?.Count; iIndex++)
			{
				if (CH5s[iIndex] is IPWAnalogSpeedChannel analogSpeedChannel)
				{
					string speedchannelname = CH5s.Count == 1 ? _parent?.Identifier + ".n" : string.Format("{0}.n_{1}", _parent?.Identifier, iIndex + 1);
					analogSpeedChannel?.SetSettings(true, speedchannelname, "RPM", PowerWizardColors.RPM_1);
				}
			}
		}

		private void ResetChannels(IPWConfigSetup configSetup)
		{
			if (configSetup == null)
			{
				return;
			}

			foreach (PWChannelType channelType in Enum.GetValues(typeof(PWChannelType)))
			{
				IReadOnlyList<IPWChannel> channels = configSetup.GetChannels(channelType);
				ResetChannels(channels);
			}
		}

		private void ResetChannels(IReadOnlyList<IPWChannel> channels)
		{
			if (channels == null)
			{
				return;
			}

			foreach (IPWChannel channel in channels)
			{
				channel.SetDefaultSettings();
			}
		}

		/// <summary>
		/// Collects every item that implements IPWDataProvider and unregisters them in one call,
		/// whatever their name or enabled state; other items and a null list are ignored.
		/// </summary>
		protected virtual void UnregisterDataProviders<T>(IPWDataSlicer dataSlicer, IReadOnlyList<T> items)
		{
			if (items == null)
			{
				return;
			}

			List<IPWDataProvider> dataProviders = new List<IPWDataProvider>();
			foreach (T item in items)
			{
				if (item is IPWDataProvider dataProvider)
				{
					dataProviders.Add(dataProvider);
				}
			}

			dataSlicer?.UnregisterDataNotifiers(dataProviders);
		}

		/// <summary>
		/// Registers only enabled providers with a non-empty name, so a provider that is disabled
		/// at this point stays unregistered until the next registration pass.
		/// </summary>
		private void RegisterDataProviders<T>(IPWDataSlicer dataSlicer, IReadOnlyList<T> items)
		{
			if (items == null)
			{
				return;
			}

			List<IPWDataProvider> dataProviders = new List<IPWDataProvider>();
			foreach (T item in items)
			{
                if (item is IPWDataProvider dataProvider)
                {
                    if (!String.IsNullOrEmpty(dataProvider.Name))
						if (dataProvider.Enabled)
							dataProviders.Add(dataProvider);
                }
			}

			dataSlicer?.RegisterDataNotifiers(dataProviders);
		}

		/// <summary>
		/// Keeps the slicer in step with acquisition: connected but not started stops it, while
		/// starting, started or stopping sets its timeout from the averager preferences and starts
		/// it. An unknown state leaves it as it is.
		/// </summary>
		private void SetAcquisitionState(PWAcquisitionState acquisitionState)
		{
			switch (acquisitionState)
			{
				case PWAcquisitionState.UNKNOWNSTATE:
					break;

				case PWAcquisitionState.CONNECTED:
					_dataSlicer?.Stop();
					break;

				case PWAcquisitionState.CONNECTED_AND_STARTED:
				case PWAcquisitionState.STOPPING:
				case PWAcquisitionState.STARTING:
					if (_dataSlicer != null)
					{
						_dataSlicer.TimeoutSeconds = PowerWizardDataSlicer.GetTimeout(Preferences.Instance.AveragerSettings);
						_dataSlicer.Start();
					}
					break;
			}
		}

		/// <summary>
		/// True only when the setup's channel lists for six channel types are all non-null and each
		/// holds exactly the count read from the capability it is compared with, so surplus
		/// channels fail as well as missing ones. Without requirements or a setup the result is
		/// false, and GenerateFormulas then stores empty results.
		/// </summary>
		private bool RequiredChannelsPresent()
        {
			if (_setupRequirements == null || _configSetup == null)
				return false;

            int voltageRequired = _setupRequirements.GetCapability(PWCapsInt.VOLTAGE);
            int currentRequired = _setupRequirements.GetCapability(PWCapsInt.CURRENT);
            int shuntRequired = _setupRequirements.GetCapability(PWCapsInt.CHANNEL_CH3);
            int torqueRequired = _setupRequirements.GetCapability(PWCapsInt.S_TORQUE);
            int freqRequired = _setupRequirements.GetCapability(PWCapsInt.S_FREQ);
            int speedRequired = _setupRequirements.GetCapability(PWCapsInt.S_SPEED);

            var voltageList = _configSetup.GetChannelFormulaInputs(PWChannelType.VOLTAGE);
            var currentList = _configSetup.GetChannelFormulaInputs(PWChannelType.CURRENT);
            var torqueList = _configSetup.GetChannelFormulaInputs(PWChannelType.CH4);
            var speedList = _configSetup.GetChannelFormulaInputs(PWChannelType.CH3);
            var freqList = _configSetup.GetChannelFormulaInputs(PWChannelType.CH6);
            var freqAnalogList = _configSetup.GetChannelFormulaInputs(PWChannelType.CH5);


            if (voltageList == null || voltageList.Count != voltageRequired)
                return false;

            if (currentList == null || currentList.Count != currentRequired)
                return false;

            if (torqueList == null || torqueList.Count != shuntRequired)
                return false;

            if (speedList == null || speedList.Count != torqueRequired)
                return false;

            if (freqList == null || freqList.Count != freqRequired)
                return false;

            if (freqAnalogList == null || freqAnalogList.Count != speedRequired)
                return false;

			return true;
        }


        /// <summary>
        /// Reconciles the harmonic selection with the hardware in two passes. Selected channels
        /// whose ID no longer resolves are removed and their IDs kept; kept IDs that resolve again
        /// bring their channel back and are dropped and disposed. Example: when channel X is
        /// unplugged it leaves the selection and its ID is stored; when it reappears, the next call
        /// adds it back. With no IDs left, the stored formulas are cleared so the getter rebuilds
        /// them.
        /// </summary>
        private void AttachChannels() // IN USE
        {
            var removeFromLoaded = new List<IPWChannelID>();
            foreach (var channel in this.SelectedHarmonicsChannels)
            {
                if (channel != null)
                {
                    var newID = channel.Identification;
                    if (newID != null)
                    {
                        var theChannel = GetChannelFromID(newID);
                        if (theChannel == null)
                        {
                            removeFromLoaded.Add(newID);
                            if (!this._selectedHarmonicsChannelIDs.Contains(newID))
                            {
                                this._selectedHarmonicsChannelIDs.Add(newID);
                            }
                        }
                    }
                }
            }

            RemoveRemovedChannels(this.SelectedHarmonicsChannels, removeFromLoaded);


            var removeFromLoaded2 = new List<IPWChannelID>();
            // IDs to drop are collected and removed after the loop, because removing them from the
            // list while it is being enumerated would throw.
            foreach (var channelID in this._selectedHarmonicsChannelIDs)
            {

                var theChannel = GetChannelFromID(channelID);
                if (theChannel != null)
                {
                    removeFromLoaded2.Add(channelID);
                    if (!this.SelectedHarmonicsChannels.Contains(theChannel))
                    {
                        this.SelectedHarmonicsChannels.Add(theChannel);
                    }
                }
            }

            RemoveLoadedChannelIDs(removeFromLoaded2, ref this._selectedHarmonicsChannelIDs);
            if (this._selectedHarmonicsChannelIDs.Count == 0)
            {
                this.SelectedHarmonicsFormulas = null;
            }            
        }

        /// <summary>
        /// Replaces the stored formula collection with one built from the map for each unresolved
        /// channel ID whose identifier is a key; a null map leaves it empty.
        /// </summary>
        private void AttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            SelectedHarmonicsFormulas = new RangeObservableCollection<IPWFormulaInput>();
            if (channelConfig != null)
            {
                foreach (var channelID in this._selectedHarmonicsChannelIDs)
                {
                    if (channelID != null)
                    {
                        var channelConfigString = channelID.Identifier;
                        if (channelConfig.ContainsKey(channelConfigString))
                        {
                            this.SelectedHarmonicsFormulas.Add(channelConfig[channelConfigString] as IPWFormulaInput);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each listed ID is removed from the target list and then disposed, so callers must not
        /// use those ID objects afterwards.
        /// </summary>
        private void RemoveLoadedChannelIDs(List<IPWChannelID> removeFromLoaded, ref List<IPWChannelID> removefrom)
        {
            foreach (var channelID in removeFromLoaded)
            {
                removefrom.Remove(channelID);
                channelID?.Dispose();
            }
        }

        /// <summary>
        /// Removes at most one channel per ID, matching the ID object by reference. The break
        /// leaves the inner loop right after Remove, which is required because enumerating a
        /// collection after it has changed throws.
        /// </summary>
        private void RemoveRemovedChannels(RangeObservableCollection<IPWChannel> powerWizardChannels, List<IPWChannelID> removeFromChannels)
        {
            if (powerWizardChannels == null || removeFromChannels == null)
            {
                return;
            }

            powerWizardChannels.SuspendNotifications();

            foreach (var channelID in removeFromChannels)
            {
                foreach (var powerWizardChannel in powerWizardChannels)
                {
                    if (powerWizardChannel != null)
                    {
                        if (powerWizardChannel != null && powerWizardChannel.Identification == channelID)
                        {
                            powerWizardChannels.Remove(powerWizardChannel);
                            break;
                        }
                    }
                }
            }

            powerWizardChannels.ResumeNotifications();
        }

        /// <summary>
        /// A null ID and a missing hardware manager both give null, which AttachChannels treats as
        /// an unavailable channel.
        /// </summary>
        private IPWChannel GetChannelFromID(IPWChannelID id)
        {
            if (id == null)
            {
                return null;
            }

            return this._powerWizardHardwareManager?.GetChannelFromID(id);
        }

        /// <summary>
        /// Runs the full MU validation first, then creates providers only when MU analysis is
        /// selected, no error bit is set and active power exists; otherwise it returns an empty
        /// list.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> CreateMUDataProviders(IPWFormulaInput activePower)
        {
            this.ValidateMUSettings();

            if (_optionalFormulas?.Contains(PWOptionalFormulas.PW_MEASUREMENT_UNCERTAINTY_ANALYSIS) ?? false)
                if (this.ValidMUSettings == MUErrors.none && activePower != null)
                    return CreatePowerMUDataProviders(activePower);

            return new List<IPWDataProvider>();
        }

        /// <summary>
        /// check if the reference to ambient temperature is unset or invalid (min > max)
        /// </summary>
        /// <returns> true if the validation is passed </returns>
        bool ValidateMUAmbTemp()
        {
            // The problem is reported only while MU analysis is selected, but the error bit is set
            // either way. Examples: min 20 and max 40 pass; min 40 and max 20, equal limits, or a
            // NaN limit fail.
            bool muChecksActive = true;
            if (!_optionalFormulas.Contains(PWOptionalFormulas.PW_MEASUREMENT_UNCERTAINTY_ANALYSIS))
                muChecksActive = false;

            bool failed = false;

            RemoveProblem(ProblemType.INVALID_AMBTEMP_RANGE);
            m_MUProblemContainer?.RemoveProblem(this, ProblemType.INVALID_AMBTEMP_RANGE);
            this.ValidMUSettings &= ~MUErrors.AmbTemp;
            if (double.IsNaN(m_maxAmbTemp) || double.IsNaN(m_minAmbTemp) || m_maxAmbTemp <= m_minAmbTemp)
            {
                // A shared range is reported under the plain MU source. Otherwise the report goes
                // through ReportProblem, which needs at least one hardware channel and adds the
                // point identifier.
                if (ShareAmbientTemp)
                {
                    if(muChecksActive)
                        m_MUProblemContainer?.ReportProblem(this, ProblemType.INVALID_AMBTEMP_RANGE, "Measurement Uncertainty", null);
                }
                else
                {
                    if(muChecksActive)
                        ReportProblem(ProblemType.INVALID_AMBTEMP_RANGE, null);
                }
                this.ValidMUSettings |= MUErrors.AmbTemp;
                failed = true;
            }

            return !failed;
        }


        /// <summary>
        /// Fails only when a setpoint manager exists and is disabled; without a manager the check
        /// passes, because null does not equal false.
        /// </summary>
        bool ValidateMUSetpointStorage()
        {
            bool muChecksActive = true;
            if (!_optionalFormulas.Contains(PWOptionalFormulas.PW_MEASUREMENT_UNCERTAINTY_ANALYSIS))
                muChecksActive = false;

            bool failed = false;

            m_MUProblemContainer?.RemoveProblem(this, ProblemType.SETPOINT_DISABLED); 
            this.ValidMUSettings &= ~MUErrors.SetpointDisabled;
            if (this._setpointManager?.Enabled == false)
            {
                if (muChecksActive)
                    m_MUProblemContainer?.ReportProblem(this, ProblemType.SETPOINT_DISABLED, "Measurement Uncertainty", null);

                this.ValidMUSettings |= MUErrors.SetpointDisabled;
                failed = true;
            }

            return !failed;
        }

        /// <summary>
        /// Returns false at once without an optional list or without a setup. In the setup case the
        /// old cycle problems are already removed but the CycleProvider bit keeps its previous
        /// value. When MU analysis is off or no hardware channels exist, the checks still run but
        /// report nothing.
        /// </summary>
        bool ValidateMUCycleDetector()
		{
			if (_optionalFormulas == null) return false;
			bool muChecksActive = true;
			if (!_optionalFormulas.Contains(PWOptionalFormulas.PW_MEASUREMENT_UNCERTAINTY_ANALYSIS) || _powerWizardHardwareManager?.Channels?.Count == 0)
				muChecksActive = false;

			bool failed = false;

			m_MUProblemContainer?.RemoveProblem(this, ProblemType.NO_CYCLE_PROVIDER);
			m_MUProblemContainer?.RemoveProblem(this, ProblemType.WRONG_CYCLE_VALUE);
			m_MUProblemContainer?.RemoveProblem(this, ProblemType.INCOMPATIBLE_CYCLE_PROVIDER);

			if (ConfigSetup == null) return false;

			this.ValidMUSettings &= ~MUErrors.CycleProvider;

			IPWCycleProvider cyprov = Parent?.CycleProvider;
			if (cyprov == null)
			{
				if (muChecksActive)
					m_MUProblemContainer?.ReportProblem(this, ProblemType.NO_CYCLE_PROVIDER, "Measurement Uncertainty - " + Name, null);
				this.ValidMUSettings |= MUErrors.CycleProvider;
				failed = true;

			}

            //! MU RT IMPLEMENTATION: CYCLE PROVIDER LINK -> TRUE SOURCE
            if (cyprov is IPWCycleProviderLink)
			{
				// A link is followed one step to the provider it points at; a link without a
				// target ends the check there with INCOMPATIBLE_CYCLE_PROVIDER.
				cyprov = (Parent.CycleProvider as IPWCycleProviderLink).Link?.CycleProvider;
				if (cyprov == null)
				{
					if (muChecksActive)
						m_MUProblemContainer?.ReportProblem(this, ProblemType.INCOMPATIBLE_CYCLE_PROVIDER, "Measurement Uncertainty - " + Name, null);
					this.ValidMUSettings |= MUErrors.CycleProvider;
					failed = true;
					return !failed;
				}
			}

			if (!(cyprov is IPWCycleDetector))                                           // in case the cycle provider is off sync
			{
				if (muChecksActive)
					m_MUProblemContainer?.ReportProblem(this, ProblemType.NO_CYCLE_PROVIDER, "Measurement Uncertainty - " + Name, null);
				this.ValidMUSettings |= MUErrors.CycleProvider;
				failed = true;
			}
			else
			{
				// The provider must be a cycle detector set to exactly one cycle and with a
				// source. Example: a detector with 2 cycles and no source reports both
				// WRONG_CYCLE_VALUE and INCOMPATIBLE_CYCLE_PROVIDER.
				if (cyprov is IPWCycleDetector && (cyprov as IPWCycleDetector).Cycles != 1)
				{
					if (muChecksActive)
						m_MUProblemContainer?.ReportProblem(this, ProblemType.WRONG_CYCLE_VALUE, "Measurement Uncertainty - " + Name, null);
					this.ValidMUSettings |= MUErrors.CycleProvider;
					failed = true;
				}
				if (cyprov is IPWCycleDetector && (cyprov as IPWCycleDetector).Source == null)
				{
					if (muChecksActive)
						m_MUProblemContainer?.ReportProblem(this, ProblemType.INCOMPATIBLE_CYCLE_PROVIDER, "Measurement Uncertainty - " + Name, null);
					this.ValidMUSettings |= MUErrors.CycleProvider;
					failed = true;
				}
			}
			return !failed;
		}

        /// <summary>
        /// Any change revalidates MU only while MU analysis stays selected. Removing MU analysis
        /// does not clear its problems here; GenerateFormulas and ClearFormulas do that.
        /// </summary>
        private void _optionalFormulas_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_optionalFormulas.Contains(PWOptionalFormulas.PW_MEASUREMENT_UNCERTAINTY_ANALYSIS))
                ValidateMUSettings(); 

            if (_optionalFormulas.Contains(PWOptionalFormulas.PW_DIRECT_TORQUE_CONTROL_0_SPEED))
                ValidateDQ0Settings();
        }

        #region Hook/Unhook

        /// <summary>
        /// Each Hook method has an Unhook partner called from CreateConfigSetup or DisposeInternal.
        /// Removing with a new delegate instance works because delegates compare by target and
        /// method.
        /// </summary>
        private void HookConfig(IPWConfigSetup setup)
		{
			if (setup == null)
			{
				return;
			}

			if (setup is INotifyPropertyChanged notifyPropertyChangedSetup)
			{
				notifyPropertyChangedSetup.PropertyChanged += OnConfigSetupPropertyChanged;
			}
		}

		private void UnhookConfig(IPWConfigSetup setup)
		{
			if (setup == null)
			{
				return;
			}

			if (setup is INotifyPropertyChanged notifyPropertyChangedSetup)
			{
				notifyPropertyChangedSetup.PropertyChanged -= OnConfigSetupPropertyChanged;
			}
		}

		private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
		{
			if (measurementPoint is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(this.OnMeasurementPointPropertyChanged);
			}
		}

		private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
		{
			if (measurementPoint is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged -= new PropertyChangedEventHandler(this.OnMeasurementPointPropertyChanged);
			}
		}

		private void HookPowerWizardChannelManager(IPWHardwareManager powerWizardHardwareManager)
		{
			if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(this.OnPowerWizardHardwareManagerPropertyChanged);
			}
			// Changes to the channel list re-run AttachChannels and the MU checks, so adding or
			// removing hardware updates the harmonic selection.
			if (powerWizardHardwareManager?.Channels is INotifyCollectionChanged notifyCollectionChanged)
			{
				notifyCollectionChanged.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnHardwareManagerChannelCollectionChanged);
			}
		}

		private void UnhookPowerWizardChannelManager(IPWHardwareManager powerWizardHardwareManager)
		{
			if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged -= new PropertyChangedEventHandler(this.OnPowerWizardHardwareManagerPropertyChanged);
			}
			if (powerWizardHardwareManager?.Channels is INotifyCollectionChanged notifyCollectionChanged)
			{
				notifyCollectionChanged.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnHardwareManagerChannelCollectionChanged);
			}
		}

		private void HookDataSlicer(IPWDataSlicer dataSlicer)
		{
			if (dataSlicer is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(this.OnDataSlicerPropertyChanged);
			}
		}

		private void UnhookDataSlicer(IPWDataSlicer dataSlicer)
		{
			if (dataSlicer is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged -= new PropertyChangedEventHandler(this.OnDataSlicerPropertyChanged);
			}
		}

		private void HookSetpointManager(IPWSetpointManager setpointManager)
        {
			if (setpointManager is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(this.OnSetpointManagerPropertyChanged);
			}
		}

        private void UnhookOptionalFormulas(RangeObservableCollection<PWOptionalFormulas> optionalFormulas)
        {
			if(optionalFormulas != null)
				optionalFormulas.CollectionChanged -= new NotifyCollectionChangedEventHandler(_optionalFormulas_CollectionChanged);
		}

        private void HookOptionalFormulas(RangeObservableCollection<PWOptionalFormulas> optionalFormulas)
        {
			if (optionalFormulas != null)
				optionalFormulas.CollectionChanged += new NotifyCollectionChangedEventHandler(_optionalFormulas_CollectionChanged);
		}

        private void UnhookSetpointManager(IPWSetpointManager setpointManager)
        {
			if (setpointManager is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged -= new PropertyChangedEventHandler(this.OnSetpointManagerPropertyChanged);
			}
		}

        #endregion

        #region Event Handlers

        /// <summary>
        /// Acquisition state changes start or stop the slicer; fast sample rate changes go to the
        /// virtual OnSampleRateUpdated, which is empty here.
        /// </summary>
        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(IPWHardwareManager.AcquisitionState):
					if (_powerWizardHardwareManager != null)
					{
						SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
					}
					break;
				case nameof(IPWHardwareManager.AcquisitionSampleRateFast):
					if (_powerWizardHardwareManager != null)
					{
						OnSampleRateUpdated(_powerWizardHardwareManager.AcquisitionSampleRateFast);
					}
					break;
			}
		}

		protected virtual void OnSampleRateUpdated(double newSampleRate)
		{}

		/// <summary>
		/// With no hardware channels, MU problems are cleared instead of validated, so an empty
		/// system lists no MU problems.
		/// </summary>
		private void OnHardwareManagerChannelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			AttachChannels();

			if (_powerWizardHardwareManager == null || _powerWizardHardwareManager.Channels == null || _powerWizardHardwareManager.Channels.Count == 0)
				this.CleanMUProblems();
			else if (this._powerWizardHardwareManager.Channels.Count > 0)
				this.ValidateMUSettings();
		}

		/// <summary>
		/// An identifier change renames all channels, and cycle-related names trigger only the
		/// cycle detector check. Names are compared as strings, so the Cycles case fires whenever
		/// the point raises that name.
		/// </summary>
		private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
			switch(e.PropertyName)
            {
				case nameof(IPWMeasurementPoint.Identifier):
					SetupChannels(_configSetup);
					break;

				case nameof(IPWCycleDetector.Cycles):
				case nameof(IPWMeasurementPoint.Valid):
				case nameof(IPWMeasurementPoint.CycleProvider):
					ValidateMUCycleDetector();
					break;
			}
        }

        /// <summary>
        /// Maps setup property names to work. A new setup info renames channels and republishes
        /// ConfigSetup, and validity is forwarded. Range and span changes update the real-time
        /// operation properties, and a sensor list change updates only that signal type. Torque
        /// span and measuring time changes also revalidate MU.
        /// </summary>
        protected virtual void OnConfigSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(IPWConfigSetup.ConfigSetupInfo):
					SetupChannels(_configSetup);
					this.NotifyPropertyChanged(nameof(IPWMeasurementMethod.ConfigSetup));
					break;
				case nameof(IPWConfigSetup.Valid):
					this.NotifyPropertyChanged(nameof(IPWMeasurementMethod.Valid));
					break;
				case nameof(IPWElectricalConfigSetup.AutoRangeEnabled_Voltage):
				case nameof(IPWElectricalConfigSetup.AutoRangeEnabled_Current):
				case nameof(IPWElectricalConfigSetup.VoltageSpan):
				case nameof(IPWElectricalConfigSetup.CurrentSpan):
				case nameof(IPWMechanicalConfigSetup.SpeedSpan):
				case nameof(IPWMechanicalConfigSetup.AutoRangeEnabled_Speed):
				case nameof(IPWMechanicalConfigSetup.AutoRangeEnabled_Torque):
					UpdateOperationPropertiesRTFDB();
					break;
				case nameof(IPWElectricalConfigSetup.CurrentSensors):
					UpdateSensors(PWSignalType.SIGNALTYPE_CURRENTS);
					break;

				case nameof(IPWElectricalConfigSetup.VoltageSensors):
					UpdateSensors(PWSignalType.SIGNALTYPE_VOLTAGES);
					break;

				case nameof(IPWMechanicalConfigSetup.TorqueSensors):
					UpdateSensors(PWSignalType.SIGNALTYPE_TORQUE);
					break;

				case nameof(IPWMechanicalConfigSetup.SpeedSensors):
					UpdateSensors(PWSignalType.SIGNALTYPE_SPEED);
					break;

				case nameof(IPWMechanicalConfigSetup.TorqueSpan):
					UpdateOperationPropertiesRTFDB();
					this.ValidateMUSettings();
					break;

                case nameof(IPWDigitalTorqueChannel.MeasuringTime):
                    this.ValidateMUSettings();
                    break;

            }
		}

		protected virtual void UpdateOperationPropertiesRTFDB()
		{ }

		private void OnDataSlicerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(IPWDataSlicer.RegisteredDataProviders):
					this.NotifyPropertyChanged(nameof(IPWMeasurementMethod.RegisteredDataProviders));
					break;
			}
		}

		/// <summary>
		/// Re-enabling registers nothing here directly; clearing the SetpointDisabled bit can bring
		/// ValidMUSettings back to none, and its setter then rebuilds and registers the MU
		/// providers.
		/// </summary>
		private void OnSetpointManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(SetpointManager.Enabled):
					ValidateMUSetpointStorage();

					if (_setpointManager.Enabled == false)
                    {
						this.UnregisterDataProviders(_dataSlicer, _muDataProviders);
					}
					break;
			}
		}
        #endregion

        //!------------------------------------------------------------------------------------------------//
        //! PROBLEM PROVIDER IMPLEMENTATION
        //!------------------------------------------------------------------------------------------------

        #region Problem Provider Implemenation
        public event ProblemDelegate ProblemAdded;

        public event ProblemDelegate ProblemRemoved;

        public event ProblemDelegate AggregateProblemAdded;

        public event ProblemDelegate AggregateProblemRemoved;

        public event ProblemProviderNameDelegate ProviderNameChanged;

        /// <summary>
        /// The measurement point identifier, also used as the problem container name; null without
        /// a parent.
        /// </summary>
        public string Name
        {
            get
            {
                return this._parent?.Identifier;
            }
        }

        public ProblemProviderType ProviderType
        {
            get
            {
                return ProblemProviderType.MeasurementUncertainty;
            }
        }

        /// <summary>
        /// Created through the factory on every read instead of returning the stored
        /// m_ProblemProviderParent.
        /// </summary>
        IProblemProvider IProblemProvider.Parent
        {
            get
            {
                return MeasurementUncertaintyProblemProviderFactory.Create();
            }
        }

        /// <summary>
        /// Delegates by index to the container; null when there is no container.
        /// </summary>
        public IProblem Problem(int Index)
        {
            if (m_MUProblemContainer != null)
            {
                return (IProblem)m_MUProblemContainer.GetProblem(Index);
            }
            return null;
        }

        public IProblem AggregateProblem(int Index)
        {
            if (m_MUProblemContainer != null)
            {
                return (IProblem)m_MUProblemContainer.GetAggregateProblem(Index);
            }
            return null;
        }

        public int ProblemCount
        {
            get
            {
                if (m_MUProblemContainer != null)
                {
                    return m_MUProblemContainer.ProblemCount;
                }
                return 0;
            }
        }

        public int AggregateProblemCount
        {
            get
            {
                if (m_MUProblemContainer != null)
                {
                    return m_MUProblemContainer.AggregateProblemCount;
                }
                return 0;
            }
        }

        public IProblemProviderOwner GetProblemProviderParent()
        {
            return m_ProblemProviderParent;
        }

        public void GetChildProblemProviders(List<IProblemProvider> providers)
        {
            providers.AddRange(m_lstLocalProviders);
        }

        public void FireProblemAdded(IProblemProvider provider, IProblem problem)
        {
            if (ProblemAdded != null)
            {
                ProblemAdded(provider, problem);
            }
        }

        public void FireProblemRemoved(IProblemProvider provider, IProblem problem)
        {
            if (ProblemRemoved != null)
            {
                ProblemRemoved(provider, problem);
            }
        }

        /// <summary>
        /// Raises the event locally, then forwards it to the parent owner so aggregate problems
        /// travel up the provider tree; the removal method below does the same.
        /// </summary>
        public void FireAggregateProblemAdded(IProblemProvider provider, IProblem problem)
        {
            if (AggregateProblemAdded != null)
            {
                AggregateProblemAdded(provider, problem);
            }
            IProblemProviderOwner parent = GetProblemProviderParent();
            if (parent != null)
            {
                parent.FireAggregateProblemAdded(provider, problem);
            }
        }
        public void FireAggregateProblemRemoved(IProblemProvider provider, IProblem problem)
        {
            if (AggregateProblemRemoved != null)
            {
                AggregateProblemRemoved(provider, problem);
            }
            IProblemProviderOwner parent = GetProblemProviderParent();
            if (parent != null)
            {
                parent.FireAggregateProblemRemoved(provider, problem);
            }
        }

        /// <summary>
        /// Adding the same provider twice keeps one entry, and removing one that is absent does
        /// nothing.
        /// </summary>
        public void AddChildProblemProvider(IProblemProvider provider)
        {
            if (m_lstLocalProviders.Contains(provider))
            {
                return;
            }
            m_lstLocalProviders.Add(provider);
        }
        public void RemoveChildProblemProvider(IProblemProvider provider)
        {
            m_lstLocalProviders.Remove(provider);
        }

        private void ProblemProviderNameChanged(string newName)
        {
            if (ProviderNameChanged != null)
            {
                ProviderNameChanged(this, newName);
            }
        }
        #endregion

        #region Settings of the derived methods

        // The gearbox, DQ0 and space vector settings as the setup editor reads them through
        // IPWMeasurementMethod: the derived method's own values, false/null where it has none.
        bool IPWMeasurementMethod.MeasureAtA => (this as IPWGearboxMeasurementMethod)?.MeasureAtA ?? false;
        bool IPWMeasurementMethod.IsMechanicalReferenceAngle => (this as IDQ0Settings)?.IsMechanicalReferenceAngle ?? false;
        IMechanicalConnectorProperties IPWMeasurementMethod.SelectedMechanicalConnectorProperties => (this as IDQ0Settings)?.SelectedMechanicalConnectorProperties;
        IPWFormulaOperation IPWMeasurementMethod.SelectedOtherFormula => (this as IDQ0Settings)?.SelectedOtherFormula;
        bool IPWMeasurementMethod.AlignAxis => (this as IDQ0Settings)?.AlignAxis ?? false;
        bool IPWMeasurementMethod.ComputeDQVoltages => (this as IDQ0Settings)?.ComputeDQVoltages ?? false;
        bool IPWMeasurementMethod.ComputeDQCurrents => (this as IDQ0Settings)?.ComputeDQCurrents ?? false;
        bool IPWMeasurementMethod.ComputeZeroVoltages => (this as IDQ0Settings)?.ComputeZeroVoltages ?? false;
        bool IPWMeasurementMethod.ComputeZeroCurrents => (this as IDQ0Settings)?.ComputeZeroCurrents ?? false;
        bool IPWMeasurementMethod.ComputeMean => (this as IDQ0Settings)?.ComputeMean ?? false;
        bool IPWMeasurementMethod.CalculateCurrentAlpha => (this as ISpaceVectorSettings)?.CalculateCurrentAlpha ?? false;
        bool IPWMeasurementMethod.CalculateCurrentBeta => (this as ISpaceVectorSettings)?.CalculateCurrentBeta ?? false;
        bool IPWMeasurementMethod.CalculateCurrentAngle => (this as ISpaceVectorSettings)?.CalculateCurrentAngle ?? false;
        bool IPWMeasurementMethod.CalculateVoltageAngle => (this as ISpaceVectorSettings)?.CalculateVoltageAngle ?? false;

        #endregion

        /// <summary>
        /// Builds tab-separated text: the method name line; then, when the setup has text, a blank
        /// line and that text; then a blank line and the optional analyses, one per line, or the
        /// none text. Reading OptionalFormulas here creates that collection if it did not exist
        /// yet.
        /// </summary>
        public override string ToString()
        {
            string String = string.Empty;
            string Tab = "\t";
            IPWMeasurementMethod thisMethod = this as IPWMeasurementMethod;
            String += Resources.IDS_MEASUREMENT_METHOD + ":" + Tab + thisMethod?.MeasurementMethodInfo?.Name;
            string config = thisMethod?.ConfigSetup?.ToString();
            if (!string.IsNullOrEmpty(config))
            {
                String += Environment.NewLine;
                String += Environment.NewLine;
                String += config;
            }
            var optionalAnalysis = thisMethod?.OptionalFormulas;
            string OptionalAnalysis = Resources.IDS_OPTIONAL_ANALYSIS + ":";
            if (optionalAnalysis?.Count > 0)
            {
                for (int i = 0; i < optionalAnalysis.Count; i++)
                {
                    if (i > 0)
                    {
                        OptionalAnalysis += Environment.NewLine;
                    }
                    OptionalAnalysis += Tab + optionalAnalysis[i].GetOptionalFormulaName();
                }
            }
            else
            {
                OptionalAnalysis += Tab + Resources.IDS_NONE;
            }
            if (!string.IsNullOrEmpty(OptionalAnalysis))
            {
                String += Environment.NewLine;
                String += Environment.NewLine;
                String += OptionalAnalysis;
            }
            return String;
        }
    }
}
