/*
 * Saves and restores a diagram through ISerializable and tears it down on dispose. Values are
 * stored under fixed keys, and each user-defined formula name group is written as two parallel
 * lists, original names and user names, matched by index. The deserialization constructor reads
 * blocks, layout, setup, hardware manager and name groups, hooks the same events as the normal
 * constructor, places efficiency blocks that have no position, and finishes with Construct.
 * DisposeInternal raises Disposing first and then unhooks and releases everything the diagram
 * holds.
 */
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace Perception.PowerWizard.Data
{
    public partial class Diagram
    {
        #region Statics

        /// <summary>
        /// These key strings identify values in saved data. Changing one means data stored under
        /// the old key is no longer read.
        /// </summary>
        const string serPowerWizardSetup = "Diagram.PowerWizardSetup";
        const string serBlocks = "Diagram.Blocks";
        const string serEfficiencyBlocks = "Diagram.EfficiencyBlocks";
        const string serPowerWizardHardwareManager = "Diagram.PowerWizardHardwareManager";
        const string serPrefix = "Diagram.";
        const string serInitMeterDataProvidersSetup = "Diagram.InitMeterDataProvidersSetup";
        const string serInitDisplayDataProvidersSetup = "BDiagramlock.InitDisplayDataProvidersSetup";

        /// <summary>
        /// Formatted with a group name, for example "StartStopTrigger.FormulaOriginalNames".
        /// </summary>
        string serFormulaOrgNames = "{0}.FormulaOriginalNames";
        string serFormulaUserNames = "{0}.FormulaUserNames";

        #endregion

        #region Construction

        /// <summary>
        /// Rebuilds the diagram from saved data in dependency order. Collections are read and
        /// hooked first, then missing efficiency block positions are filled, then layout and setup
        /// are restored, then the hardware manager is hooked. Construct comes last because it needs
        /// the hardware manager.
        /// </summary>
        protected Diagram(SerializationInfo info, StreamingContext context)
        {
            _powerWizardSetup = SerializationHelper.GetValue<IPWSetup>(info, serPowerWizardSetup, _powerWizardSetup);

            var blocks = SerializationHelper.GetValue<List<IPWBlock>>(info, serBlocks, new List<IPWBlock>());
            _blocks = new ObservableCollection<IPWBlock>(blocks);
            HookBlocks(_blocks);

            var efficiencyBlocks = SerializationHelper.GetValue<List<IPWEfficiencyBlock>>(info, serEfficiencyBlocks, new List<IPWEfficiencyBlock>());
            _efficiencyBlocks = new ObservableCollection<IPWEfficiencyBlock>(efficiencyBlocks);
            RestoreEfficicenciesLocations(_efficiencyBlocks, _blocks);
            HookEfficiencyBlocks(_efficiencyBlocks);

            _setup?.Dispose();
            _setup = new LiveLayoutSetup(this);
            _setup.Deserialize(serPrefix, info, context);

            // The setup field was assigned directly above, so it is hooked here instead of through
            // SetPowerWizardSetup.
            HookPowerWizardSetup();
            _powerWizardHardwareManager = SerializationHelper.GetValue<IPWHardwareManager>(info, serPowerWizardHardwareManager, _powerWizardHardwareManager);
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);

            _initMeterDataProvidersSetup = SerializationHelper.GetValue(info, serInitMeterDataProvidersSetup, false);
            _initDisplayDataProvidersSetup = SerializationHelper.GetValue(info, serInitDisplayDataProvidersSetup, false);

            _userDefinedFormulaNames.Add("Generic_Variables", new ObservableDictionary<string, string>());
            _userDefinedFormulaNames.Add("StartStopTrigger", new ObservableDictionary<string, string>());

            string originalNamesLookUp = string.Format(serFormulaOrgNames, "StartStopTrigger");
            string userNamesLookUp = string.Format(serFormulaUserNames, "StartStopTrigger");

            List<string> originalNamesList = SerializationHelper.GetValue<List<string>>(info, originalNamesLookUp, new List<string>());
            List<string> userNamesList = SerializationHelper.GetValue<List<string>>(info, userNamesLookUp, new List<string>());

            // Names are paired by index, so entry i of the original-name list maps to entry i of
            // the user-name list, as GetObjectData writes them.
            for (int i = 0; i < originalNamesList.Count; i++)
            {
                _userDefinedFormulaNames["StartStopTrigger"].Add(originalNamesList[i], userNamesList[i]);
            }

            originalNamesLookUp = string.Format(serFormulaOrgNames, "Generic_Variables");
            userNamesLookUp = string.Format(serFormulaUserNames, "Generic_Variables");

            originalNamesList = SerializationHelper.GetValue<List<string>>(info, originalNamesLookUp, new List<string>());
            userNamesList = SerializationHelper.GetValue<List<string>>(info, userNamesLookUp, new List<string>());

            for (int i = 0; i < originalNamesList.Count; i++)
            {
                _userDefinedFormulaNames["Generic_Variables"].Add(originalNamesList[i], userNamesList[i]);
            }

            Construct();
        }

        /// <summary>
        /// Efficiency blocks still at (-1,-1) are placed in one row just below the lowest regular
        /// block, at x = 0, 1, 2 and so on. For example, blocks at y=0 with height 3 and at y=4
        /// with height 1 give a row at y=5. ReorderBlocks then resolves any remaining overlaps.
        /// </summary>
        void RestoreEfficicenciesLocations(ObservableCollection<IPWEfficiencyBlock> efficiencyBlocks, ObservableCollection<IPWBlock> blocks)
        {
            if (efficiencyBlocks == null || efficiencyBlocks.Count <= 0)
            {
                return;
            }

            int maxY = 0;

            if (blocks != null)
            {
                foreach (IPWBlock block in blocks)
                {
                    if (block != null)
                    {
                        int blockBottom = block.Location.Item2 + GetBlockHeight(block);
                        maxY = Math.Max(maxY, blockBottom);
                    }
                }
            }

            int x = 0;

            foreach (IPWEfficiencyBlock block in efficiencyBlocks)
            {
                if (block != null && block.Location.Item1 == -1 && block.Location.Item2 == -1)
                {
                    block.Location = new Tuple<int, int>(x++, maxY);
                }
            }

            ReorderBlocks(blocks, efficiencyBlocks);
        }

        #endregion // Construction

        #region ISerializable Members

        /// <summary>
        /// The collections are written as List copies. A name group is written only when it has
        /// entries, so an empty group adds no keys and reads back empty.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Debug.Assert(context.Context == null);

            info.AddValue(serPowerWizardSetup, _powerWizardSetup, typeof(IPWSetup));
            List<IPWBlock> blocks = new List<IPWBlock>(_blocks);
            info.AddValue(serBlocks, blocks, typeof(List<IPWBlock>));
            List<IPWEfficiencyBlock> eblocks = new List<IPWEfficiencyBlock>(_efficiencyBlocks);
            info.AddValue(serEfficiencyBlocks, eblocks, typeof(List<IPWEfficiencyBlock>));
            _setup.Serialize(serPrefix, info, context);
            info.AddValue(serPowerWizardHardwareManager, _powerWizardHardwareManager, typeof(IPWHardwareManager));
            info.AddValue(serInitMeterDataProvidersSetup, _initMeterDataProvidersSetup, typeof(bool));
            info.AddValue(serInitDisplayDataProvidersSetup, _initDisplayDataProvidersSetup, typeof(bool));

            if (_userDefinedFormulaNames.ContainsKey("StartStopTrigger"))
            {
                List<string> originalNamesList = new List<string>();
                List<string> userNamesList = new List<string>();

                ObservableDictionary<string, string> formulaNamesLibrary = _userDefinedFormulaNames["StartStopTrigger"];

                if (formulaNamesLibrary != null && formulaNamesLibrary.Count > 0)
                {
                    foreach (KeyValuePair<string, string> pair in formulaNamesLibrary)
                    {
                        originalNamesList.Add(pair.Key);
                        userNamesList.Add(pair.Value);
                    }

                    string originalNamesLookUp = string.Format(serFormulaOrgNames, "StartStopTrigger");
                    string userNamesLookUp = string.Format(serFormulaUserNames, "StartStopTrigger");

                    info.AddValue(originalNamesLookUp, originalNamesList);
                    info.AddValue(userNamesLookUp, userNamesList);
                }
            }

            if (_userDefinedFormulaNames.ContainsKey("Generic_Variables"))
            {
                List<string> originalNamesList = new List<string>();
                List<string> userNamesList = new List<string>();

                ObservableDictionary<string, string> formulaNamesLibrary = _userDefinedFormulaNames["Generic_Variables"];

                if (formulaNamesLibrary != null && formulaNamesLibrary.Count > 0)
                {
                    foreach (KeyValuePair<string, string> pair in formulaNamesLibrary)
                    {
                        originalNamesList.Add(pair.Key);
                        userNamesList.Add(pair.Value);
                    }

                    string originalNamesLookUp = string.Format(serFormulaOrgNames, "Generic_Variables");
                    string userNamesLookUp = string.Format(serFormulaUserNames, "Generic_Variables");

                    info.AddValue(originalNamesLookUp, originalNamesList);
                    info.AddValue(userNamesLookUp, userNamesList);
                }
            }
        }

        #endregion // ISerializable Members

        #region Dispose Members

        /// <summary>
        /// Raises Disposing first so listeners see an intact diagram. It then disposes formula
        /// inputs, drops callbacks, unhooks setup, manager and Preferences, and disposes the
        /// slicer. Block hooks are removed before the collections are disposed and cleared.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                NotifyDisposing();

                DisposeFormulas();

                _renameCallbacks?.Clear();
                _renameCallbacks = null;

                SetPowerWizardSetup(null);
                SetPowerWizardHardwareManager(null);

                _dataSlicer?.Dispose(); _dataSlicer = null;

                PropertyChanged.UnhookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);

                UnhookBlocks(_blocks);

                foreach (var block in _blocks)
                {
                    UnhookBlock(block);
                }

                _blocks?.Dispose();
                _blocks?.Clear();
                _blocks = null;

                // The name counters are static, so this reset also affects block naming in any
                // other diagram.
                Block.s_NameCounter = 1;

                UnhookEfficiencyBlocks(_efficiencyBlocks);

                _efficiencyBlocks?.Dispose();
                _efficiencyBlocks.Clear();
                _efficiencyBlocks = null;

                EfficiencyBlock.s_NameCounter = 1;

                _setup?.Dispose(); _setup = null;
            }

            base.DisposeInternal(disposing);
        }

        #endregion // Dispose Members

        #region Fields

        IPWSetup _powerWizardSetup;
        IPWDataSlicer _dataSlicer;
        IPWHardwareManager _powerWizardHardwareManager;

        LiveLayoutSetup _setup;

        /// <summary>
        /// Field initialisers run before either constructor body. The deserialization constructor
        /// replaces both collections with the saved ones.
        /// </summary>
        ObservableCollection<IPWBlock> _blocks = new ObservableCollection<IPWBlock>();
        ObservableCollection<IPWEfficiencyBlock> _efficiencyBlocks = new ObservableCollection<IPWEfficiencyBlock>();

        /// <summary>
        /// While set, the next data provider update with allowInit applies the setup's initial
        /// selection.
        /// </summary>
        bool _initMeterDataProvidersSetup = true;
        bool _initDisplayDataProvidersSetup = true;

        /// <summary>
        /// The caches start from the current Preferences, so a setter call with the same value
        /// pushes nothing.
        /// </summary>
        private double _average_time_value = Preferences.Instance.AveragerSettings.Interval;
        private double _average_samples_value = Preferences.Instance.AveragerSettings.Samples;
        private double _fluctuation_time_value = Preferences.Instance.FluctuationSettings.Interval;
        private double _fluctuation_samples_value = Preferences.Instance.FluctuationSettings.Samples;

        /// <summary>
        /// Holds the deployed operations per region key, "Generic_Variables" and
        /// "StartStopTrigger". It is cleared at the start of every GenerateFormulas run.
        /// </summary>
        readonly Dictionary<string, IReadOnlyList<IPWFormulaOperation>> _formulas = new Dictionary<string, IReadOnlyList<IPWFormulaOperation>>();

        //We keep format Original name for easier maintenance
        Dictionary<string, ObservableDictionary<string, string>> _userDefinedFormulaNames = new Dictionary<string, ObservableDictionary<string, string>>();

        /// <summary>
        /// Receives UpdateDataProvidersIdentifiers on every group rename. Registration ignores
        /// duplicates.
        /// </summary>
        List<IPWDataProvidersRename> _renameCallbacks = new List<IPWDataProvidersRename>();

        #endregion // Fields
    }
}
