/*
 * Keeps a power-measurement diagram made of blocks and efficiency blocks, generates the formulas
 * those blocks need into the hardware providers' formula databases, and exposes display, meter and
 * live-layout settings stored in a LiveLayoutSetup. GenerateFormulas is the main path: it orders
 * measurement points by block position, builds one map of user-defined formula names, disposes and
 * recreates the averaging and fluctuation constants, then asks each measurement point and
 * efficiency block to generate its own formulas, and optionally adds the start/stop trigger
 * region. The generated formula inputs live in fields shared with the Preferences and setup change
 * handlers, which push new values into them while they exist. Changes to the block collections,
 * connectors, hardware manager and acquisition state drive block re-layout, data slicer
 * registration and data provider selection. BeginDefer and EndDefer bracket bulk work and unwind
 * in reverse order.
 */
using Perception.Common;
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Interfaces;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using Perception.SetpointData.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace Perception.PowerWizard.Data
{
    [Serializable]
    public partial class Diagram : 
        PropertyChanged,
        IPWDiagram,
        IPWDisplaySetup,
        IPWMeterSetup,
        IPWLiveLayoutSetup,
        IPWDataProvidersSource,
        ISetpointsValueNamesProvider,
        ISerializable,
        IPWDisposing,
        ILinkedDisplayProvider
    {
        #region Constructors

        /// <summary>
        /// Hooks the setup and hardware manager first, because the LiveLayoutSetup and Construct
        /// both rely on them. Construct runs last since it builds the data slicer from
        /// _powerWizardHardwareManager.
        /// </summary>
        public Diagram(IPWSetup powerWizardSetup)
        {
            SetPowerWizardSetup(powerWizardSetup);
            SetPowerWizardHardwareManager(_powerWizardSetup?.PowerWizardHardwareManager);

            _setup = new LiveLayoutSetup(this);
            // A new diagram starts with the meter view limited to selected meters rather than all
            // of them.
            _setup.ShowAllMeters = false;

            HookBlocks(_blocks);
            HookEfficiencyBlocks(_efficiencyBlocks);

            // These two group keys are the ones GenerateSetupConstants,
            // CreateAcquisitionMultiCycleFormulas and the serialization code look up. A group
            // without its key is silently skipped by those methods.
            _userDefinedFormulaNames.Add("Generic_Variables", new ObservableDictionary<string, string>());
            _userDefinedFormulaNames.Add("StartStopTrigger", new ObservableDictionary<string, string>());

            Construct();
        }

        /// <summary>
        /// Applies the same operation settings (empty string, true, the cycle-setting colour, 1) to
        /// all ten formula inputs. CreateAcquisitionMultiCycleFormulas calls it once the trigger
        /// inputs have been created and before the region is deployed. The averaging and
        /// fluctuation inputs are then the ones made earlier in the same GenerateFormulas run.
        /// </summary>
        protected virtual void UpdateOperationProperties()
        {
            GenericFormulaHelper.SetOperationProperties(_cycleProviderAlias, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1);
            GenericFormulaHelper.SetOperationProperties(_nrOfCyclesAlias, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1);
            GenericFormulaHelper.SetOperationProperties(_asyncBool, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1);
            GenericFormulaHelper.SetOperationProperties(_startStopOnCountedCycles, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1);

            GenericFormulaHelper.SetOperationProperties(_average_time, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1);
            GenericFormulaHelper.SetOperationProperties(_average_besselcompensation, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1);
            GenericFormulaHelper.SetOperationProperties(_average_samples, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1);

            GenericFormulaHelper.SetOperationProperties(_fluctuation_time, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1);
            GenericFormulaHelper.SetOperationProperties(_fluctuation_besselcompensation, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1);
            GenericFormulaHelper.SetOperationProperties(_fluctuation_samples, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1);
        }

        #endregion // Constructors

        #region IPWDiagram Implementation

        IPWSetup IPWDiagram.PowerWizardSetup
        {
            get { return _powerWizardSetup; }
        }

        ObservableCollection<IPWBlock> IPWDiagram.Blocks
        {
            get { return _blocks; }
        }

        /// <summary>
        /// The new block is bound to this diagram but is not added to Blocks. Its connectors are
        /// hooked and re-laid out only after the caller adds it.
        /// </summary>
        IPWBlock IPWDiagram.CreateBlock()
        {
            return new Block(this, _powerWizardSetup?.PowerWizardHardwareManager);
        }

        ObservableCollection<IPWEfficiencyBlock> IPWDiagram.EfficiencyBlocks
        {
            get { return _efficiencyBlocks; }
        }

        IPWEfficiencyBlock IPWDiagram.CreateEfficiencyBlock()
        {
            return new EfficiencyBlock(this, _powerWizardSetup?.PowerWizardHardwareManager);
        }

        /// <summary>
        /// Rebuilds every generated formula in a fixed order. Channels are re-attached, the name
        /// map is built, and the setup constants are created. Measurement point formulas come next,
        /// then the setup constants are deployed, and efficiency block formulas follow. The
        /// start/stop trigger region is added last, only when requested. rtfdb selects the
        /// real-time database rather than the post-processing one.
        /// </summary>
        void IPWDiagram.GenerateFormulas(bool rtfdb, bool useStartStopTrigger, Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            // Prepare for new formulas
            _formulas.Clear();

            // Update all formulas in measurement points
            IReadOnlyList<IPWMeasurementPoint> measurementPoints = GetSortedMeasurementPoints();

            foreach (IPWMeasurementPoint measurementPoint in measurementPoints)
            {
                // Channels are re-attached for every point before any point generates formulas, so
                // each generation sees the final channel assignment.
                measurementPoint.ReAttachChannels(channelConfig);
            }

            // Maps an owner name to a copy of its user-defined formula names. Measurement points
            // are added first, then efficiency blocks, then the diagram's own groups. On a name
            // clash the first owner wins: a point whose Identifier is "StartStopTrigger" would
            // hide the diagram's group of that name. Empty names are never added.
            var measurementPointDictionary = new Dictionary<string, Dictionary<string, string>>();
            foreach (IPWMeasurementPoint measurementPoint in measurementPoints)
            {
                if (!string.IsNullOrEmpty(measurementPoint.Identifier) && !measurementPointDictionary.ContainsKey(measurementPoint.Identifier))
                {
                    measurementPointDictionary.Add(measurementPoint.Identifier, measurementPoint.UserDefinedFormulaNames.ToDictionary(x => x.Key, x => x.Value));
                }
            }

            // Add efficiency blocks with user defined formula names for Generic Variables
            foreach (IPWEfficiencyBlock efficiencyBlock in _efficiencyBlocks)
            {
                if (efficiencyBlock != null && !string.IsNullOrEmpty(efficiencyBlock.Name) && !measurementPointDictionary.ContainsKey(efficiencyBlock.Name))
                {
                    measurementPointDictionary.Add(efficiencyBlock.Name, efficiencyBlock.UserDefinedFormulaNames.ToDictionary(x => x.Key, x => x.Value));
                }
            }

            foreach (var pair in _userDefinedFormulaNames)
            {
                if (!string.IsNullOrEmpty(pair.Key) && !measurementPointDictionary.ContainsKey(pair.Key))
                {
                    measurementPointDictionary.Add(pair.Key, pair.Value.ToDictionary(x => x.Key, x => x.Value));
                }
            }

            // This call disposes every existing formula input first, including the start/stop
            // trigger inputs. Those trigger inputs come back only if useStartStopTrigger is set.
            IReadOnlyList<IPWFormulaOperation> setupOperations = GenerateSetupConstants(rtfdb);

            // Points are processed in the row-major block order from GetSortedMeasurementPoints,
            // so generation order follows the diagram layout.
            foreach (IPWMeasurementPoint measurementPoint in measurementPoints)
            {
                // Generate logging and real time calculations
                measurementPoint.GenerateFormulas(rtfdb, measurementPointDictionary);
            }

            // At this time, we create ALL desired setup items (but put none just yet) 
            // This way, names will be reserved during ILO to RTFDB import so that no other
            // formula cannot 're-use' them.
            DeploySetupConstants(rtfdb, setupOperations, measurementPointDictionary);

            foreach (IPWEfficiencyBlock efficiencyBlock in _efficiencyBlocks)
            {
                if (efficiencyBlock != null)
                {
                    efficiencyBlock.GenerateFormulas(rtfdb, measurementPointDictionary);
                }
            }

            // With the trigger off, the trigger inputs stay null after the disposal above. The
            // StartStopTrigger entry was already removed from _formulas by the Clear at the start.
            if (useStartStopTrigger)
            {
                GenerateAcquisitionMultiCycleFormulas(rtfdb, measurementPointDictionary);
            }
        }

        /// <summary>
        /// Only the first hardware provider's database is used. The result is null when there is no
        /// manager, no providers, or a null first provider.
        /// </summary>
        private IPWFormulaDatabase GetDatabase(bool rtfdb)
        {
            if (_powerWizardHardwareManager?.Providers.Count > 0)
            {
                if (rtfdb)
                {
                    return _powerWizardHardwareManager.Providers[0]?.RealTimeFormulaDatabase;
                }
                else
                {
                    return _powerWizardHardwareManager.Providers[0]?.PostProcessingFormulaDatabase;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the averaging operations followed by the fluctuation operations. It returns null
        /// when there is no database or when neither mode is enabled in Preferences. The averaging
        /// and fluctuation inputs are recreated each time, with Bessel compensation fixed at 1.
        /// </summary>
        IReadOnlyList<IPWFormulaOperation> GenerateSetupConstants(bool rtfdb)
        {
            // ensure any formulas that might have been put already cease to exist now
            DisposeFormulas();
            // Stays null unless at least one mode adds operations. DeploySetupConstants relies on
            // the same Preferences checks to decide whether to use the list.
            List<IPWFormulaOperation> operations = null;
            IPWFormulaDatabase database = GetDatabase(rtfdb);
            if (database == null)
            {
                return operations;
            }

            //Depending on the mode, these operations are needed or not.
            //In case the operation is not needed, there's no reason to update the Generic Variable
            //With most recent settings, as the global uiVariable will not be updated and OPC server won't be notified
            //In case the operation is needed and so defined in the Generic Variable, the uiVariable values need to be processed
            if (EnumExtentions.IsRTFDBAveraging(Preferences.Instance.AveragerSettings.Mode))
            {
                using (GenericFormulaHelper averagingGenericFormulaHelper = new GenericFormulaHelper(database.FormulaFactory))
                {
                    // DisposeFormulas has just nulled _average_time, so this setter only records
                    // the value. The alias created below starts with that value.
                    Average_time = Preferences.Instance.AveragerSettings.Interval;
                    Average_samples = Preferences.Instance.AveragerSettings.Samples;
                    double key_rms_besselcompensation = 1;

                    _average_time = averagingGenericFormulaHelper.AddAlias("Average_time", string.Empty, Average_time);
                    _average_besselcompensation = averagingGenericFormulaHelper.AddAlias("Average_besselcompensation", string.Empty, key_rms_besselcompensation);
                    _average_samples = averagingGenericFormulaHelper.AddAlias("Average_samples", string.Empty, Average_samples);

                    // The operations are copied while the helper is still alive, because it is
                    // disposed at the end of the using block.
                    operations = new List<IPWFormulaOperation>(averagingGenericFormulaHelper.Operations);
                }
            }

            if (EnumExtentions.IsFluctuationEnabled(Preferences.Instance.FluctuationSettings.Mode))
            {
                using (GenericFormulaHelper fluctuationsGenericFormulaHelper = new GenericFormulaHelper(database.FormulaFactory))
                {
                    Fluctuation_time = Preferences.Instance.FluctuationSettings.Interval;
                    Fluctuation_samples = Preferences.Instance.FluctuationSettings.Samples;
                    double fluctuation_rms_besselcompensation = 1;

                    _fluctuation_time = fluctuationsGenericFormulaHelper.AddAlias("Fluctuation_time", string.Empty, Fluctuation_time);
                    _fluctuation_besselcompensation = fluctuationsGenericFormulaHelper.AddAlias("Fluctuation_besselcompensation", string.Empty, fluctuation_rms_besselcompensation);
                    _fluctuation_samples = fluctuationsGenericFormulaHelper.AddAlias("Fluctuation_samples", string.Empty, Fluctuation_samples);

                    // When averaging is off, the fluctuation operations start the list. Otherwise
                    // they are appended after the averaging operations.
                    if (operations == null)
                    {
                        operations = new List<IPWFormulaOperation>(fluctuationsGenericFormulaHelper.Operations);
                    }
                    else
                    {
                        operations.AddRange(new List<IPWFormulaOperation>(fluctuationsGenericFormulaHelper.Operations));
                    }
                }
            }

            // Restores names from the "Generic_Variables" group. An operation whose Name is a key
            // in that group gets the stored value as its UserDefinedName, and any other operation
            // keeps its default.
            if(operations != null && _userDefinedFormulaNames != null && _userDefinedFormulaNames.ContainsKey("Generic_Variables"))
            {
                ObservableDictionary<string, string> savedNames = _userDefinedFormulaNames["Generic_Variables"];

                foreach (IPWFormulaOperation operation in operations)
                {
                    if(!string.IsNullOrEmpty(operation.Name) && savedNames.ContainsKey(operation.Name))
                    {
                        operation.UserDefinedName = savedNames[operation.Name];
                    }
                }
            }

            return operations;
        }

        /// <summary>
        /// Either deploys the constants as a region with the true flag and records them under
        /// "Generic_Variables" in _formulas, replacing any earlier list, or marks the region for
        /// removal when both modes are off. Nothing happens when there is no database.
        /// </summary>
        void DeploySetupConstants(bool rtfdb, IReadOnlyList<IPWFormulaOperation> operations, Dictionary<string, Dictionary<string, string>> userDefinedFormulas)
        {
            IPWFormulaDatabase database = GetDatabase(rtfdb);

            if (database == null)
            {
                return;
            }

            // The database region name uses a space, "Generic Variables", while the _formulas key
            // and the user-name group keep the underscore.
            string regionName = "Generic_Variables".Replace('_', ' ');

            if (EnumExtentions.IsRTFDBAveraging(Preferences.Instance.AveragerSettings.Mode) || EnumExtentions.IsFluctuationEnabled(Preferences.Instance.FluctuationSettings.Mode))
            {
                database.DeployRegion(regionName, operations, userDefinedFormulas, true);
                
                if (_formulas.ContainsKey("Generic_Variables"))
                {
                    _formulas["Generic_Variables"] = new List<IPWFormulaOperation>(operations);
                }
                else
                {
                    _formulas.Add("Generic_Variables", new List<IPWFormulaOperation>(operations));
                }
            }
            else
            {
                //Remove the generic variable if not needed anymore (Averaging and/or Fluctuations are disabled)
                database.AddRegionToRemove(regionName);
            }
        }

        /// <summary>
        /// Disposes and nulls all ten formula inputs. The null-conditional calls make repeated
        /// calls harmless. Until formulas are regenerated, the value setters and the cycle-count
        /// handler have no input to update.
        /// </summary>
        void DisposeFormulas()
        {
            _asyncBool?.Dispose(); _asyncBool = null;
            _startStopOnCountedCycles?.Dispose(); _startStopOnCountedCycles = null;
            _cycleProviderAlias?.Dispose(); _cycleProviderAlias = null;
            _nrOfCyclesAlias?.Dispose(); _nrOfCyclesAlias = null;
            _average_time?.Dispose(); _average_time = null;
            _average_besselcompensation?.Dispose(); _average_besselcompensation = null;
            _average_samples?.Dispose(); _average_samples = null;
            _fluctuation_time?.Dispose(); _fluctuation_time = null;
            _fluctuation_besselcompensation?.Dispose(); _fluctuation_besselcompensation = null;
            _fluctuation_samples?.Dispose(); _fluctuation_samples = null;
        }

        /// <summary>
        /// Live formula inputs shared between generation and the change handlers. The averaging and
        /// fluctuation inputs come from GenerateSetupConstants, and the other four from
        /// CreateAcquisitionMultiCycleFormulas. Each is null before generation and after
        /// DisposeFormulas.
        /// </summary>
        IPWFormulaInput _asyncBool;
        IPWFormulaInput _startStopOnCountedCycles;
        IPWFormulaInput _cycleProviderAlias;
        IPWFormulaInput _nrOfCyclesAlias;
        IPWFormulaInput _average_time;
        IPWFormulaInput _average_besselcompensation;
        IPWFormulaInput _average_samples;
        IPWFormulaInput _fluctuation_time;
        IPWFormulaInput _fluctuation_besselcompensation;
        IPWFormulaInput _fluctuation_samples;

        //Keep track of current values to limit updates !

        internal IPWFormulaInput AverageTimeFormulaInput
        {
            get
            {
                return _average_time;
            }
        }

        internal IPWFormulaInput AverageSamplesFormulaInput
        {
            get
            {
                return _average_samples;
            }
        }

        internal IPWFormulaInput AverageBesselCompensationFormulaInput
        {
            get
            {
                return _average_besselcompensation;
            }
        }

        /// <summary>
        /// Caches the averaging interval and pushes a changed value into the live alias when that
        /// alias supports IPWUpdateValue. For example, setting 10 when the cache already holds 10
        /// does nothing, while setting 20 updates both the cache and the alias.
        /// </summary>
        double Average_time
        {
            get { return _average_time_value; }
            set
            {
                if (value != _average_time_value)
                {
                    _average_time_value = value;
                    (_average_time as IPWUpdateValue)?.Update(_average_time_value);
                }
            }
        }
        /// <summary>
        /// Same change-only rule as Average_time, applied to the averaging sample count.
        /// </summary>
        double Average_samples
        {
            get { return _average_samples_value; }
            set
            {
                if (value != _average_samples_value)
                {
                    _average_samples_value = value;
                    (_average_samples as IPWUpdateValue)?.Update(_average_samples_value);
                }
            }
        }

        internal IPWFormulaInput FluctuationTimeFormulaInput
        {
            get
            {
                return _fluctuation_time;
            }
        }

        internal IPWFormulaInput FluctuationSamplesFormulaInput
        {
            get
            {
                return _fluctuation_samples;
            }
        }

        internal IPWFormulaInput FluctuationBesselCompensationFormulaInput
        {
            get
            {
                return _fluctuation_besselcompensation;
            }
        }

        /// <summary>
        /// Same change-only rule as Average_time, applied to the fluctuation interval.
        /// </summary>
        double Fluctuation_time
        {
            get { return _fluctuation_time_value; }
            set
            {
                if (value != _fluctuation_time_value)
                {
                    _fluctuation_time_value = value;
                    (_fluctuation_time as IPWUpdateValue)?.Update(_fluctuation_time_value);
                }
            }
        }
        /// <summary>
        /// Same change-only rule as Average_time, applied to the fluctuation sample count.
        /// </summary>
        double Fluctuation_samples
        {
            get { return _fluctuation_samples_value; }
            set
            {
                if (value != _fluctuation_samples_value)
                {
                    _fluctuation_samples_value = value;
                    (_fluctuation_samples as IPWUpdateValue)?.Update(_fluctuation_samples_value);
                }
            }
        }

        /// <summary>
        /// Recomputed from the current block positions on every read, so it is never stale but
        /// costs a sort each time.
        /// </summary>
        IReadOnlyList<IPWMeasurementPoint> IPWDiagram.SortedMeasurementPoints
        {
            get { return GetSortedMeasurementPoints(); }
        }

        IPWDataSlicer IPWDiagram.DataSlicer
        {
            get { return _dataSlicer; }
        }

        /// <summary>
        /// Returns the live dictionary. GenerateFormulas clears and refills it, so callers see
        /// later regenerations.
        /// </summary>
        Dictionary<string, IReadOnlyList<IPWFormulaOperation>> IPWDiagram.Formulas
        {
            get { return _formulas; }
        }

        /// <summary>
        /// The equality test is by reference. A replacement dictionary lacking the
        /// "Generic_Variables" or "StartStopTrigger" keys makes generation and serialization skip
        /// those groups.
        /// </summary>
        Dictionary<string, ObservableDictionary<string, string>> IPWDiagram.UserDefinedFormulaNames
        {
            get { return _userDefinedFormulaNames; }
            set
            {
                if (_userDefinedFormulaNames == value) { return; }

                _userDefinedFormulaNames = value;
                NotifyPropertyChanged(nameof(IPWDiagram.UserDefinedFormulaNames));
            }
        }

        /// <summary>
        /// Defers blocks before the provider databases. EndDefer undoes this in reverse, so the
        /// blocks end their deferral after the databases. Blocks are deferred only in the real-time
        /// case. Nothing is deferred when there is no provider list, and EndDefer returns early
        /// under the same condition.
        /// </summary>
        void IPWDiagram.BeginDefer(bool rtfdb, bool postprocessing)
        {
            IReadOnlyList<IPWHardwareProvider> providers = _powerWizardSetup?.PowerWizardHardwareManager?.Providers;

            if(providers == null)
            {
                return;
            }

            if(rtfdb)
            {
                foreach (IPWBlock block in _blocks)
                {
                    block?.BeginDefer();
                }

                foreach (IPWEfficiencyBlock efficiencyBlock in _efficiencyBlocks)
                {
                    efficiencyBlock?.BeginDefer();
                }
            }
            foreach (IPWHardwareProvider provider in providers)
            {
                if (rtfdb) { provider?.RealTimeFormulaDatabase?.BeginDefer(); }
                if (postprocessing) { provider?.PostProcessingFormulaDatabase?.BeginDefer(); }
            }
        }

        void IPWDiagram.EndDefer(bool rtfdb, bool postprocessing)
        {
            IReadOnlyList<IPWHardwareProvider> providers = _powerWizardSetup?.PowerWizardHardwareManager?.Providers;

            if(providers == null)
            {
                return;
            }

            // Databases finish deferring first so the blocks' EndDefer works against updated
            // databases. The data provider refresh then runs with initialisation allowed.
            foreach (IPWHardwareProvider provider in providers)
            {
                if (rtfdb) { provider?.RealTimeFormulaDatabase?.EndDefer(); }
                if (postprocessing) { provider?.PostProcessingFormulaDatabase?.EndDefer(); }
            }
            if(rtfdb)
            {
                foreach (IPWBlock block in _blocks)
                {
                    block?.EndDefer();
                }

                foreach (IPWEfficiencyBlock efficiencyBlock in _efficiencyBlocks)
                {
                    efficiencyBlock?.EndDefer();
                }

                UpdateDataProviders(true);
            }
        }

        /// <summary>
        /// For each measurement point with a method, keeps the requested optional formulas that the
        /// method supports, in the requested order. Intersect keeps the first sequence's order and
        /// drops duplicates. For example, a request of [A, B, C] with possible formulas [C, A]
        /// gives [A, C], which is passed to SyncRange.
        /// </summary>
        void IPWDiagram.ApplyOptionalFormulas(List<PWOptionalFormulas> optionalFormulas)
        {
            IReadOnlyList<IPWMeasurementPoint> measurementPoints = GetSortedMeasurementPoints();

            if (measurementPoints == null || measurementPoints.Count == 0) { return; }

            //For each measurement point, set possible optional formulas to ensure the automatic formula additions
            //And removals happen when modifying something.
            //First get formulas already added, then recompute new formulas applying only the optionalFormulas present by order of priority
            foreach (var measurementPoint in measurementPoints)
            {
                IPWMeasurementMethod measurementMethod = (measurementPoint as IPWMeasurementPoint)?.MeasurementMethod;
                if(measurementMethod != null)
                {
                    IReadOnlyList<PWOptionalFormulas> currentlyPresent = measurementMethod.PossibleOptionalFormulas;
                    measurementMethod.OptionalFormulas.SyncRange(optionalFormulas.Intersect(currentlyPresent));
                }
            }
        }

        #endregion // IPWDiagram Implementation

        #region IPWDisplaySetup Implementation

        /// <summary>
        /// Like the other setup properties below, this stores its value in _setup and notifies only
        /// on an actual change, using the interface property name.
        /// </summary>
        bool IPWDisplaySetup.Overlapped
        {
            get
            {
                return _setup.SetupOverlapped;
            }
            set
            {
                if (_setup.SetupOverlapped != value)
                {
                    _setup.SetupOverlapped = value;
                    NotifyPropertyChanged(nameof(IPWDisplaySetup.Overlapped));
                }
            }
        }

        bool IPWDisplaySetup.ShowGrid
        {
            get
            {
                return _setup.SetupShowGrid;
            }
            set
            {
                if (_setup.SetupShowGrid != value)
                {
                    _setup.SetupShowGrid = value;
                    NotifyPropertyChanged(nameof(IPWDisplaySetup.ShowGrid));
                }
            }
        }

        /// <summary>
        /// Can be null once _setup has been disposed and cleared.
        /// </summary>
        IPWDataProvidersSetup IPWDisplaySetup.DataProvidersSetup
        {
            get
            {
                return _setup?.DisplayDataProvidersSetup;
            }
        }

        #endregion // IPWDisplaySetup Implementation

        #region IPWMeterSetup Implementation

        IPWDataProvidersSetup IPWMeterSetup.DataProvidersSetup
        {
            get
            {
                return _setup?.MeterDataProvidersSetup;
            }
        }

        PWMeterStyles IPWMeterSetup.MeterStyle
        {
            get
            {
                return _setup.MeterStyle;
            }
            set
            {
                if (_setup.MeterStyle != value)
                {
                    _setup.MeterStyle = value;
                    NotifyPropertyChanged(nameof(IPWMeterSetup.MeterStyle));
                }
            }
        }

        int IPWMeterSetup.NumberOfColumns
        {
            get
            {
                return _setup.NumberOfColumns;
            }
            set
            {
                if (_setup.NumberOfColumns != value)
                {
                    _setup.NumberOfColumns = value;
                    NotifyPropertyChanged(nameof(IPWMeterSetup.NumberOfColumns));
                }
            }
        }

        bool IPWMeterSetup.ShowAll
        {
            get
            {
                return _setup.ShowAllMeters;
            }
            set
            {
                if (_setup.ShowAllMeters != value)
                {
                    _setup.ShowAllMeters = value;
                    NotifyPropertyChanged(nameof(IPWMeterSetup.ShowAll));
                }
            }
        }

        public string LinkedDisplayName
        {
            get
            {
                return _setup.LinkedDisplayName;
            }
            set
            {
                if (_setup.LinkedDisplayName != value)
                {
                    _setup.LinkedDisplayName = value;
                    NotifyPropertyChanged(nameof(LinkedDisplayName));
                }
            }
        }

        #endregion // IPWMeterSetup Implementation

        #region IPWLiveLayoutSetup Implementation

        double IPWLiveLayoutSetup.Splitter1Distance
        {
            get
            {
                return _setup.Splitter1Distance;
            }
            set
            {
                if (_setup.Splitter1Distance != value)
                {
                    _setup.Splitter1Distance = value;
                    NotifyPropertyChanged(nameof(IPWLiveLayoutSetup.Splitter1Distance));
                }
            }
        }

        double IPWLiveLayoutSetup.Splitter2Distance
        {
            get
            {
                return _setup.Splitter2Distance;
            }
            set
            {
                if (_setup.Splitter2Distance != value)
                {
                    _setup.Splitter2Distance = value;
                    NotifyPropertyChanged(nameof(IPWLiveLayoutSetup.Splitter2Distance));
                }
            }
        }

        PWLiveLayoutSetupType IPWLiveLayoutSetup.LiveLayoutSetup
        {
            get
            {
                return _setup.LiveLayoutSetupType;
            }
            set
            {
                if (_setup.LiveLayoutSetupType != value)
                {
                    _setup.LiveLayoutSetupType = value;
                    NotifyPropertyChanged(nameof(IPWLiveLayoutSetup.LiveLayoutSetup));
                }
            }
        }

        #endregion // IPWLLiveLayoutSetup Implementation

        #region IPWDisposing Implementation

        /// <summary>
        /// Backing field for the explicit Disposing event. DisposeInternal raises it before any
        /// state is torn down.
        /// </summary>
        EventHandler _disposing;

        event EventHandler IPWDisposing.Disposing { add { _disposing += value; } remove { _disposing -= value; } }

        void NotifyDisposing()
        {
            _disposing?.Invoke(this, EventArgs.Empty);
        }

        #endregion // IPWDisposing Implementation

        #region IPWDataProvidersSource Implementation

        IReadOnlyList<IPWDataProvider> IPWDataProvidersSource.AvailableAsyncDataProviders
        {
            get { return GetAvailableMeterPowerWizardDataProviders(); }
        }

        IReadOnlyList<IPWDataProvider> IPWDataProvidersSource.AvailableSignalDataProviders
        {
            get { return GetAvailableDisplayPowerWizardDataProviders(); }
        }

        /// <summary>
        /// Duplicate registrations are ignored, so each callback is called once per group rename.
        /// </summary>
        void IPWDataProvidersSource.RegisterDataProvidersRenameCallback(IPWDataProvidersRename callback)
        {
            if (_renameCallbacks.Contains(callback))
            {
                return;
            }

            _renameCallbacks.Add(callback);
        }

        /// <summary>
        /// List.Remove drops the first matching entry and does nothing when the callback is not
        /// registered.
        /// </summary>
        void IPWDataProvidersSource.UnregisterDataProvidersRenameCallback(IPWDataProvidersRename callback)
        {
            _renameCallbacks.Remove(callback);
        }

        #endregion

        #region ISetpointsValueNamesProvider Implementation

        /// <summary>
        /// Lists the async meter providers first, then the signal providers of the five
        /// setpoint-relevant signal types. An entry is skipped when DataProviderComparor(false)
        /// matches it to one already collected. A null or empty source list contributes nothing.
        /// </summary>
        IReadOnlyList<object> ISetpointsValueNamesProvider.Items
        {
            get
            {
                List<IPWDataProvider> retVal = new List<IPWDataProvider>();
                IReadOnlyList<IPWDataProvider> async = (this as IPWDataProvidersSource)?.AvailableAsyncDataProviders;

                if (async != null && async.Count > 0)
                {
                    foreach (IPWDataProvider dataProvider in async)
                    {
                        if (!retVal.Contains(dataProvider, new DataProviderComparor(false)))
                        {
                            retVal.Add(dataProvider);
                        }
                    }
                }

                IReadOnlyList<IPWDataProvider> sync = (this as IPWDataProvidersSource)?.AvailableSignalDataProviders;

                if (sync != null)
                {
                    foreach (IPWDataProvider dataProvider in sync)
                    {
                        if (dataProvider != null && 
                            (dataProvider.SignalType == PWSignalType.PriorityMeasuringSignal ||
                                dataProvider.SignalType == PWSignalType.RegulationValueSignal ||
                                dataProvider.SignalType == PWSignalType.ActualValueSignal ||
                                dataProvider.SignalType == PWSignalType.RegulationTuningValueSignal  ||
                                dataProvider.SignalType == PWSignalType.MeasuringSignal))
                        {
                            if (!retVal.Contains(dataProvider, new DataProviderComparor(false)))
                            {
                                retVal.Add(dataProvider);
                            }
                        }
                    }
                }

                return retVal;
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Shared tail of both constructors. It builds the data slicer from the hardware manager (a
        /// null source when the manager is not an IPWAdditionalDataProvider). It then brings the
        /// slicer into line with the current acquisition state and starts listening to Preferences.
        /// </summary>
        void Construct()
        {
            _dataSlicer = new PowerWizardDataSlicer(_powerWizardHardwareManager as IPWAdditionalDataProvider);

            if (_powerWizardHardwareManager != null)
            {
                SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
            }

            PropertyChanged.HookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
        }

        /// <summary>
        /// Only the averager and fluctuation settings matter here. Their new values go through the
        /// change-only setters, so unchanged values cause no alias updates.
        /// </summary>
        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Debug.Assert(sender == Preferences.Instance);

            switch(e.PropertyName)
            {
                case "AveragerSettings":
                    this.Average_time = Preferences.Instance.AveragerSettings.Interval;
                    this.Average_samples = Preferences.Instance.AveragerSettings.Samples;
                    break;
                case "FluctuationSettings":
                    this.Fluctuation_time = Preferences.Instance.FluctuationSettings.Interval;
                    this.Fluctuation_samples = Preferences.Instance.FluctuationSettings.Samples;
                    break;
            }
        }

        #endregion // Construction

        #region Methods

        /// <summary>
        /// Pairs each block with its x (Item1) and y (Item2) position, leaving out null blocks and
        /// blocks without a location.
        /// </summary>
        private List<Tuple<IPWBlock, int, int>> GetAllBlocks()
        {
            List<Tuple<IPWBlock, int, int>> retVal = new List<Tuple<IPWBlock, int, int>>();

            foreach (var block in _blocks)
            {
                if (block != null)
                {
                    var location = block.Location;
                    if (location != null)
                    {
                        retVal.Add(new Tuple<IPWBlock, int, int>(block, location.Item1, location.Item2));
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Collects measurement points block by block in row-major order, taking each block's
        /// inputs and then its outputs. There is no de-duplication.
        /// </summary>
        private IReadOnlyList<IPWMeasurementPoint> GetSortedMeasurementPoints()
        {
            List<Tuple<IPWBlock, int, int>> blocks = GetAllBlocks();

            // Sorts by y, then by x. For example, blocks at (2,0), (0,1) and (1,0) come out as
            // (1,0), (2,0), (0,1). List.Sort is unstable, so blocks at the same position have no
            // fixed order.
            blocks.Sort((block1, block2) =>
            {
                return block1.Item3 < block2.Item3 ? -1 : (block1.Item3 > block2.Item3 ? 1 : (block1.Item2 < block2.Item2 ? -1 : (block1.Item2 > block2.Item2 ? 1 : 0)));
            });

            List<IPWMeasurementPoint> retVal = new List<IPWMeasurementPoint>();

            foreach (var block in blocks)
            {
                var inputs = block.Item1.Inputs;
                if (inputs != null)
                {
                    for (int i = 0; i < inputs.Count; i++)
                    {
                        IPWBlockConnector connector = inputs[i];
                        IPWMeasurementPoint measurementPoint = connector?.MeasurementPoint;
                        if (measurementPoint != null)
                        {
                            retVal.Add(measurementPoint);
                        }
                    }
                }

                var outputs = block.Item1.Outputs;
                if (outputs != null)
                {
                    for (int i = 0; i < outputs.Count; i++)
                    {
                        IPWBlockConnector connector = outputs[i];
                        IPWMeasurementPoint measurementPoint = connector?.MeasurementPoint;
                        if (measurementPoint != null)
                        {
                            retVal.Add(measurementPoint);
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Lays all blocks and efficiency blocks out in one grid. Blocks are visited top to bottom
        /// and left to right. A block whose top cell is already taken is moved down one row at a
        /// time until that cell is free. It then reserves a column of cells as tall as the block.
        /// </summary>
        private void ReorderBlocks(IReadOnlyList<IPWBlockLocation> blocks, IReadOnlyList<IPWBlockLocation> efficiencyBlocks)
        {
            List<IPWBlockLocation> allBlocks = new List<IPWBlockLocation>(blocks);
            allBlocks.AddRange(efficiencyBlocks);

            // A pair where either location is null compares as equal. Blocks without a location
            // are skipped in the loop below.
            allBlocks.Sort((block1, block2) =>
            {
                return block1.Location != null && block2.Location != null ?
                    (
                        block1.Location.Item2 < block2.Location.Item2 ? -1 :
                        (block1.Location.Item2 > block2.Location.Item2 ? 1 :
                        (
                            block1.Location.Item1 < block2.Location.Item1 ? -1 :
                            (block1.Location.Item1 > block2.Location.Item1 ? 1 : 0)
                        ))
                    ) : 0;
            });

            List<Tuple<int, int>> locationsInUse = new List<Tuple<int, int>>();

            foreach (var block in allBlocks)
            {
                var location = block.Location;

                if (location == null)
                {
                    continue;
                }

                // Tuple uses value equality, so Contains finds cells by coordinates. For example,
                // A at (0,0) with height 2 reserves (0,0) and (0,1), so B placed at (0,1) is moved
                // to (0,2).
                while (locationsInUse.Contains(location))
                {
                    location = new Tuple<int, int>(location.Item1, location.Item2 + 1);
                }

                block.Location = location;

                // An item that is not an IPWBlock reaches GetBlockHeight as null and counts as one
                // row.
                int height = GetBlockHeight(block as IPWBlock);

                for (int i = 0; i < height; i++)
                {
                    locationsInUse.Add(new Tuple<int, int>(block.Location.Item1, block.Location.Item2 + i));
                }
            }
        }

        /// <summary>
        /// A block's height is its larger connector count: 3 inputs and 1 output give 3. A block
        /// with no connectors gives 0 and reserves no cell in ReorderBlocks.
        /// </summary>
        private int GetBlockHeight(IPWBlock block)
        {
            if (block == null)
            {
                return 1;
            }

            return Math.Max(block.Inputs.Count, block.Outputs.Count);
        }

        /// <summary>
        /// Unhooks the old setup before swapping so its events stop reaching this diagram. Passing
        /// null only unhooks, which is how DisposeInternal uses it.
        /// </summary>
        void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            UnhookPowerWizardSetup();
            _powerWizardSetup = powerWizardSetup;
            HookPowerWizardSetup();
        }

        void HookPowerWizardSetup()
        {
            INotifyPropertyChanged notifier = _powerWizardSetup as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += OnPowerWizardSetupPropertyChanged;
            }
        }

        void UnhookPowerWizardSetup()
        {
            INotifyPropertyChanged notifier = _powerWizardSetup as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged -= OnPowerWizardSetupPropertyChanged;
            }
        }

        /// <summary>
        /// Only the cycle count is tracked. It is pushed into the live TriggerCount alias when the
        /// trigger formulas exist.
        /// </summary>
        void OnPowerWizardSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Debug.Assert(sender == _powerWizardSetup);

            switch (e.PropertyName)
            {
                // Nr of cycles update
                case "AcquisitionNrOfCycles":
                    (_nrOfCyclesAlias as IPWUpdateValue)?.Update(_powerWizardSetup.AcquisitionNrOfCycles);
                    break;
            }
        }

        /// <summary>
        /// Same unhook, swap, hook order as SetPowerWizardSetup, for the hardware manager's
        /// property and additional-provider events.
        /// </summary>
        void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        /// <summary>
        /// Initial stops the slicer. Logging, Paused and Stopped refresh its timeout from the
        /// averager settings and start it. Any other state leaves the slicer as it is.
        /// </summary>
        void SetAcquisitionState(PWAcquisitionState acquisitionState)
        {
            switch (acquisitionState)
            {
                case PWAcquisitionState.Initial:
                    _dataSlicer?.Stop();
                    break;

                case PWAcquisitionState.Logging:
                case PWAcquisitionState.Paused:
                case PWAcquisitionState.Stopped:
                    if (_dataSlicer != null)
                    {
                        _dataSlicer.TimeoutSeconds = PowerWizardDataSlicer.GetTimeout(Preferences.Instance.AveragerSettings);
                        _dataSlicer.Start();
                    }
                    break;
            }
        }

        /// <summary>
        /// Reconciles the slicer's registrations with the current sources. These are block and
        /// efficiency block slicers that have registrations of their own, temperature and CAN
        /// providers, and RTFDBValue providers. Candidates not yet registered are added. Registered
        /// notifiers that match no candidate are removed. For example, registered {A, B} with
        /// candidates {B, C} registers C and unregisters A.
        /// </summary>
        void UpdateDataSlicerRegistration()
        {
            var registeredDataNotifiers = _dataSlicer?.RegisteredDataNotifiers;

            if (registeredDataNotifiers != null)
            {
                List<IPWDataNotifier> completedItems = new List<IPWDataNotifier>();
                List<IPWDataNotifier> dataNotifiers = new List<IPWDataNotifier>();

                foreach (var block in _blocks)
                {
                    IPWDataSlicer slicer = block?.DataSlicer;
                    IPWDataNotifier dataNotifier = slicer as IPWDataNotifier;

                    if (dataNotifier != null && slicer != null && slicer.RegisteredDataNotifiers?.Count > 0)
                    {
                        if (!DataProviderHelper.PresentInList(dataNotifier, registeredDataNotifiers))
                        {
                            dataNotifiers.Add(dataNotifier);
                        }
                        else
                        {
                            completedItems.Add(dataNotifier);
                        }
                    }
                }
                foreach (var efficiencyBlock in _efficiencyBlocks)
                {
                    IPWDataSlicer slicer = efficiencyBlock?.DataSlicer;
                    IPWDataNotifier dataNotifier = slicer as IPWDataNotifier;

                    if (dataNotifier != null && slicer != null && slicer.RegisteredDataNotifiers?.Count > 0)
                    {
                        if (!DataProviderHelper.PresentInList(dataNotifier, registeredDataNotifiers))
                        {
                            dataNotifiers.Add(dataNotifier);
                        }
                        else
                        {
                            completedItems.Add(dataNotifier);
                        }
                    }
                }

                // Register the temperature providers for string recognition
                IReadOnlyList<IPWDataProvider> temperatureDataProviders = DataProviderHelper.GetTemperatureDataProviders(_powerWizardHardwareManager as IPWAdditionalDataProvider);
                if (temperatureDataProviders != null)
                {
                    foreach (var dataProvider in temperatureDataProviders)
                    {
                        IPWDataNotifier dataNotifier = dataProvider as IPWDataNotifier;

                        if (dataNotifier != null)
                        {
                            if (!DataProviderHelper.PresentInList(dataNotifier, registeredDataNotifiers))
                            {
                                dataNotifiers.Add(dataNotifier);
                            }
                            else
                            {
                                completedItems.Add(dataNotifier);
                            }
                        }
                    }
                }

                // Register the CAN providers for string recognition
                IReadOnlyList<IPWDataProvider> canDataProviders = DataProviderHelper.GetCANDataProviders(_powerWizardHardwareManager as IPWAdditionalDataProvider);
                if (canDataProviders != null)
                {
                    foreach (var dataProvider in canDataProviders)
                    {
                        IPWDataNotifier dataNotifier = dataProvider as IPWDataNotifier;

                        if (dataNotifier != null)
                        {
                            if (!DataProviderHelper.PresentInList(dataNotifier, registeredDataNotifiers))
                            {
                                dataNotifiers.Add(dataNotifier);
                            }
                            else
                            {
                                completedItems.Add(dataNotifier);
                            }
                        }
                    }
                }

                // Register the RTFDB providers for string recognition
                IReadOnlyList<IPWDataProvider> RTFDBDataProviders = DataProviderHelper.GetRTFDBDataProviders(_powerWizardHardwareManager as IPWAdditionalDataProvider);
                if (RTFDBDataProviders != null)
                {
                    foreach (var dataProvider in RTFDBDataProviders)
                    {
                        // Only register System RTFDB value providers (e.g TH, MU and user defined)
                        if (dataProvider.DataType == PWDataType.RTFDBValue)
                        {
                            IPWDataNotifier dataNotifier = dataProvider as IPWDataNotifier;

                            if (dataNotifier != null)
                            {
                                if (!DataProviderHelper.PresentInList(dataNotifier, registeredDataNotifiers))
                                {
                                    dataNotifiers.Add(dataNotifier);
                                }
                                else
                                {
                                    completedItems.Add(dataNotifier);
                                }
                            }
                        }
                    }
                }

                // Only notifiers confirmed present in this pass are kept. Every other registered
                // notifier is dropped.
                List<IPWDataNotifier> removeThese = new List<IPWDataNotifier>();
                foreach (var item in registeredDataNotifiers)
                {
                    if (!completedItems.Contains(item))
                    {
                        removeThese.Add(item);
                    }
                }

                // New notifiers are registered before stale ones are removed.
                _dataSlicer?.RegisterDataNotifiers(dataNotifiers);
                _dataSlicer?.UnregisterDataNotifiers(removeThese);
            }
        }

        IReadOnlyList<IPWDataProvider> GetAvailableMeterPowerWizardDataProviders()
        {
            return DataProviderHelper.GetAvailableAsyncPowerWizardDataProvidersFromSlicer(_dataSlicer);
        }

        /// <summary>
        /// The initial selection is applied only while the flag is set. If it selects nothing, the
        /// flag stays set so the next call with allowInit tries again. The selection is then
        /// reconciled against the available signal providers.
        /// </summary>
        void UpdateDisplayPowerWizardDataProviders(bool allowInit)
        {
            if (allowInit && _initDisplayDataProvidersSetup)
            {
                _setup.DisplayDataProvidersSetup.SetInitialDataProviders();
                _initDisplayDataProvidersSetup = _setup.DisplayDataProvidersSetup.SelectedDataProviders.Count == 0;
            }

            DataProviderHelper.UpdatePowerWizardDataProviders(_setup.DisplayDataProvidersSetup.SelectedDataProviders, GetAvailableDisplayPowerWizardDataProviders());
        }

        IReadOnlyList<IPWDataProvider> GetAvailableDisplayPowerWizardDataProviders()
        {
            return DataProviderHelper.GetAvailableSignalPowerWizardDataProvidersFromSlicer(_dataSlicer);
        }

        /// <summary>
        /// Meter selections are reconciled against the async list and then the signal list, because
        /// meters can show both kinds.
        /// </summary>
        void UpdateMeterPowerWizardDataProviders(bool allowInit)
        {
            if (allowInit && _initMeterDataProvidersSetup)
            {
                _setup.MeterDataProvidersSetup.SetInitialDataProviders();
                _initMeterDataProvidersSetup = _setup.MeterDataProvidersSetup.SelectedDataProviders.Count == 0;
            }

            DataProviderHelper.UpdatePowerWizardDataProviders(_setup.MeterDataProvidersSetup.SelectedDataProviders, GetAvailableMeterPowerWizardDataProviders());
            DataProviderHelper.UpdatePowerWizardDataProviders(_setup.MeterDataProvidersSetup.SelectedDataProviders, GetAvailableDisplayPowerWizardDataProviders());
        }

        /// <summary>
        /// Propagates a group rename to both selection lists, to every other block and efficiency
        /// block, and to each registered callback. The sender is skipped because it started the
        /// rename. Entries that are not Block or EfficiencyBlock objects are passed over.
        /// </summary>
        internal void UpdatePowerWizardDataProvidersGroup(object sender, string oldGroupName, string newGroupName)
        {
            DataProviderHelper.UpdatePowerWizardDataProvidersGroup(_setup.DisplayDataProvidersSetup.SelectedDataProviders, oldGroupName, newGroupName);
            DataProviderHelper.UpdatePowerWizardDataProvidersGroup(_setup.MeterDataProvidersSetup.SelectedDataProviders, oldGroupName, newGroupName);

            foreach(var block in _blocks)
            {
                Block b = block as Block;
                if (b != sender)
                {
                    b?.UpdatePowerWizardDataProvidersGroup(oldGroupName, newGroupName, false);
                }
            }
            foreach (var block in _efficiencyBlocks)
            {
                EfficiencyBlock b = block as EfficiencyBlock;
                if (b != sender)
                {
                    b?.UpdatePowerWizardDataProvidersGroup(oldGroupName, newGroupName, false);
                }
            }

            foreach (var callback in _renameCallbacks)
            {
                callback.UpdateDataProvidersIdentifiers(oldGroupName, newGroupName);
            }
        }

        /// <summary>
        /// Slicer registration runs first because both available-provider lists are read from the
        /// slicer. The notifications tell bindings to re-read those lists.
        /// </summary>
        void UpdateDataProviders(bool allowInit)
        {
            UpdateDataSlicerRegistration();

            UpdateDisplayPowerWizardDataProviders(allowInit);
            UpdateMeterPowerWizardDataProviders(allowInit);

            NotifyPropertyChanged(nameof(IPWDataProvidersSource.AvailableAsyncDataProviders));
            NotifyPropertyChanged(nameof(IPWDataProvidersSource.AvailableSignalDataProviders));
        }

        /// <summary>
        /// Builds the trigger region only for the real-time databases, and only when the setup has
        /// both a cycle provider and a cycle count. One region is created per provider. The trigger
        /// input fields are overwritten on each pass, so they end up holding the last provider's
        /// inputs.
        /// </summary>
        void GenerateAcquisitionMultiCycleFormulas(bool rtfdb, Dictionary<string, Dictionary<string, string>> userDefinedFormulas)
        {
            if (!rtfdb)
            {
                return;
            }

            IPWCycleProvider cycleProvider = _powerWizardSetup?.AcquisitionCycleProvider;
            int? nrOfCycles = _powerWizardSetup?.AcquisitionNrOfCycles;

            if (nrOfCycles != null && cycleProvider != null)
            {
                IReadOnlyList<IPWHardwareProvider> providers = _powerWizardSetup?.PowerWizardHardwareManager?.Providers;

                if(providers != null)
                {
                    foreach (var provider in providers)
                    {
                        CreateAcquisitionMultiCycleFormulas(provider?.RealTimeFormulaDatabase, cycleProvider, nrOfCycles.Value, userDefinedFormulas);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the "StartStopTrigger" region in this order: comment banners, the CycleMaster and
        /// TriggerCount aliases, the async boolean over the cycle master, and a trigger output that
        /// fires on boolean change after the counted cycles. It then sets operation properties,
        /// deploys the region with the false flag, and records a copy in _formulas. Only the cycle
        /// formula returned by GetCycleFormulas is used.
        /// </summary>
        void CreateAcquisitionMultiCycleFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, int nrOfCycles, Dictionary<string, Dictionary<string, string>> userDefinedFormulas)
        {
            if (database == null)
            {
                return;
            }

            using (GenericFormulaHelper formulaHelp = new GenericFormulaHelper(database.FormulaFactory))
            {
                string moduleName = "StartStopTrigger";

                formulaHelp.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                formulaHelp.AddComment("BLOCK formulas " + moduleName);
                formulaHelp.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                formulaHelp.AddRegionStart("Variable allocation");
                formulaHelp.AddComment("START of Variable allocation");

                IPWFormulaInput cycles, missed, referenceToExternal, internalTickCounter;
                _cycleProviderAlias = formulaHelp.AddAlias($"{moduleName}.CycleMaster", moduleName, cycleProvider?.GetCycleFormulas(database, out cycles, out missed, out internalTickCounter));
                _nrOfCyclesAlias = formulaHelp.AddAlias($"{moduleName}.TriggerCount", moduleName, nrOfCycles);

                formulaHelp.AddComment("END of Variable allocation");
                formulaHelp.AddRegionEnd("Variable allocation");

                formulaHelp.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                formulaHelp.AddRegionStart("StopTriggerCycle computations");
                formulaHelp.AddComment("START of calculating the StartStopTrigger Cycle provider");

                _asyncBool = formulaHelp.AddAsyncBool($"{moduleName}.AsyncCycles", moduleName, _cycleProviderAlias);
                _startStopOnCountedCycles = formulaHelp.AddStartStopTriggerOnBooleanChange($"{moduleName}.TriggerOutput", moduleName, _asyncBool, _nrOfCyclesAlias);

                formulaHelp.AddComment("END of calculating the StartStopTrigger Cycle provider");
                formulaHelp.AddRegionEnd("StopTriggerCycle computations");

                formulaHelp.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                formulaHelp.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                UpdateOperationProperties();

                //Deploy this snippet directly, and add it to the formulas as such !
                database.DeployRegion(moduleName, formulaHelp.Operations, userDefinedFormulas, false);
                if (_formulas.ContainsKey(moduleName))
                {
                    _formulas[moduleName] = new List<IPWFormulaOperation>(formulaHelp.Operations);
                }
                else
                {
                    _formulas.Add(moduleName, new List<IPWFormulaOperation>(formulaHelp.Operations));
                }
            }
        }

        /// <summary>
        /// Copies shared ambient temperature settings to a newly connected measurement point. The
        /// source is the first other point, scanning blocks in order with inputs before outputs,
        /// whose method implements IMUCommonUserSettings. Minimum and maximum are passed as 0 when
        /// sharing is off. Nothing changes if no such point exists.
        /// </summary>
        void SetMUShareAmbTemp(IPWMeasurementPoint newMeasurementPoint)
        {
            if (newMeasurementPoint == null)
            {
                return;
            }
            foreach (var block in _blocks)
            {
                foreach (var input in block.Inputs)
                {
                    if (input.MeasurementPoint != null && input.MeasurementPoint.MeasurementMethod != null && input.MeasurementPoint != newMeasurementPoint)
                    {
                        IMUCommonUserSettings settings = input.MeasurementPoint.MeasurementMethod as IMUCommonUserSettings;
                        if (settings != null)
                        {
                            newMeasurementPoint.SetSharedAmbTemp(settings.ShareAmbientTemp, settings.ShareAmbientTemp ? settings.MinAmbientTemp : 0, settings.ShareAmbientTemp ? settings.MaxAmbientTemp : 0);
                            return;
                        }
                    }
                }

                foreach (var input in block.Outputs)
                {
                    if (input.MeasurementPoint != null && input.MeasurementPoint.MeasurementMethod != null && input.MeasurementPoint != newMeasurementPoint)
                    {
                        IMUCommonUserSettings settings = input.MeasurementPoint.MeasurementMethod as IMUCommonUserSettings;
                        if (settings != null)
                        {
                            newMeasurementPoint.SetSharedAmbTemp(settings.ShareAmbientTemp, settings.ShareAmbientTemp ? settings.MinAmbientTemp : 0, settings.ShareAmbientTemp ? settings.MaxAmbientTemp : 0);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Block add and remove events hook or unhook each block's connector collections.
        /// </summary>
        void HookBlocks(ObservableCollection<IPWBlock> collection)
        {
            INotifyCollectionChanged notifier = collection as INotifyCollectionChanged;
            if (notifier != null)
            {
                notifier.CollectionChanged += OnBlockCollectionChanged;
            }
        }

        void UnhookBlocks(ObservableCollection<IPWBlock> collection)
        {
            INotifyCollectionChanged notifier = collection as INotifyCollectionChanged;
            if (notifier != null)
            {
                notifier.CollectionChanged -= OnBlockCollectionChanged;
            }
        }

        /// <summary>
        /// Any connector change in a hooked block triggers re-layout and, on add, ambient
        /// temperature sharing.
        /// </summary>
        void HookBlock(IPWBlock block)
        {
            INotifyCollectionChanged inputs = block?.Inputs as INotifyCollectionChanged;
            if (inputs != null)
            {
                inputs.CollectionChanged += OnBlockInputCollectionChanged;
            }
            INotifyCollectionChanged outputs = block?.Outputs as INotifyCollectionChanged;
            if (outputs != null)
            {
                outputs.CollectionChanged += OnBlockOutputCollectionChanged;
            }
        }

        void UnhookBlock(IPWBlock block)
        {
            INotifyCollectionChanged inputs = block?.Inputs as INotifyCollectionChanged;
            if (inputs != null)
            {
                inputs.CollectionChanged -= OnBlockInputCollectionChanged;
            }
            INotifyCollectionChanged outputs = block?.Outputs as INotifyCollectionChanged;
            if (outputs != null)
            {
                outputs.CollectionChanged -= OnBlockOutputCollectionChanged;
            }
        }

        void HookEfficiencyBlocks(ObservableCollection<IPWEfficiencyBlock> collection)
        {
            INotifyCollectionChanged notifier = collection as INotifyCollectionChanged;
            if (notifier != null)
            {
                notifier.CollectionChanged += OnEfficiencyBlockBlockCollectionChanged;
            }
        }
        void UnhookEfficiencyBlocks(ObservableCollection<IPWEfficiencyBlock> collection)
        {
            INotifyCollectionChanged notifier = collection as INotifyCollectionChanged;
            if (notifier != null)
            {
                notifier.CollectionChanged -= OnEfficiencyBlockBlockCollectionChanged;
            }
        }

        void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyPropertyChanged notifier = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }
            INotifyCollectionChanged additionalDataProviders = (powerWizardHardwareManager as IPWAdditionalDataProvider)?.AdditionalDataProviders;
            if (additionalDataProviders != null)
            {
                additionalDataProviders.CollectionChanged += OnAdditionalDataProvidersCollectionChanged;
            }
        }

        void UnhookPowerHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyPropertyChanged notifier = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }
            INotifyCollectionChanged additionalDataProviders = (powerWizardHardwareManager as IPWAdditionalDataProvider)?.AdditionalDataProviders;
            if (additionalDataProviders != null)
            {
                additionalDataProviders.CollectionChanged -= OnAdditionalDataProvidersCollectionChanged;
            }
        }

        /// <summary>
        /// Keeps connector hooks in step with the block collection. Once the last block is gone,
        /// both provider-initialisation flags are set again and block naming restarts at 1.
        /// </summary>
        void OnBlockCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e?.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    UnhookBlock(item as IPWBlock);
                }
            }

            if (e?.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    HookBlock(item as IPWBlock);
                }
            }

            if (_blocks.Count == 0)
            {
                _initMeterDataProvidersSetup = true;
                _initDisplayDataProvidersSetup = true;
                Block.s_NameCounter = 1;
            }
        }

        /// <summary>
        /// Connector counts change block heights, so every input change re-lays out the whole grid.
        /// On Add, only the first new connector is checked for ambient temperature sharing.
        /// </summary>
        void OnBlockInputCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ReorderBlocks(_blocks, _efficiencyBlocks);

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                SetMUShareAmbTemp((e.NewItems[0] as IPWBlockConnector)?.MeasurementPoint);
            }
        }

        /// <summary>
        /// Same handling as for inputs, because outputs also set a block's height.
        /// </summary>
        void OnBlockOutputCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ReorderBlocks(_blocks, _efficiencyBlocks);

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                SetMUShareAmbTemp((e.NewItems[0] as IPWBlockConnector)?.MeasurementPoint);
            }
        }

        /// <summary>
        /// Re-lays out the grid and restarts efficiency block naming at 1 once the collection is
        /// empty.
        /// </summary>
        void OnEfficiencyBlockBlockCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ReorderBlocks(_blocks, _efficiencyBlocks);

            if (_efficiencyBlocks.Count == 0)
            {
                EfficiencyBlock.s_NameCounter = 1;
            }
        }

        /// <summary>
        /// Skipped while UpdatePerformanceManager reports an action in progress. Otherwise it
        /// refreshes providers without applying initial selections.
        /// </summary>
        void OnAdditionalDataProvidersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
            {
                return;
            }

            UpdateDataProviders(false);
        }

        /// <summary>
        /// Only acquisition state changes are handled. They start or stop the data slicer through
        /// SetAcquisitionState.
        /// </summary>
        void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Debug.Assert(sender == _powerWizardHardwareManager);

            switch (e.PropertyName)
            {
                case "AcquisitionState":
                    if (_powerWizardHardwareManager != null)
                    {
                        SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
                    }
                    break;
            }
        }

        #endregion // Methods
    }
}
