/*
 * Models one efficiency block: a set of input and output efficiency items whose summed active
 * powers become efficiency and power-loss formulas in a named region of a formula database.
 * GenerateFormulas drives this. For the rtfdb database it first unregisters and releases the
 * previous formulas, then CreateFormulas builds the sums, direction-specific formulas and their
 * averages, stores the key ones in fields and deploys them. The new formulas and the
 * measurement-uncertainty providers are then registered with the block's data slicer. Layout,
 * display and meter settings go through LiveLayoutSetup, and name changes reach selected providers
 * and rename callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Perception.Core;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Shared;
using Perception.MU.Interfaces;
using Perception.Core.Extensions;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// An efficiency block will be considered as one measurement block that can have a multiple number of sources and destinations for its electricity (or through electric motors) flow.
    /// </summary>
    [Serializable]
    public partial class EfficiencyBlock : PropertyChanged,
                                            IPWEfficiencyBlock,
                                            IPWBlockLocation,
                                            IPWDisplaySetup,
                                            IPWMeterSetup,
                                            IPWLiveLayoutSetup,
                                            IPWDataProvidersSource,
                                            IPWPreferredSetpointSetup,
                                            ISerializable,
                                            IPWDisposing,
                                            IMUSettingsEfficiency,
                                            ILinkedDisplayProvider
    {
        /// <summary>
        /// Shared by every block in the process. Each public constructor takes the current value
        /// and increments it, so default names run Eff1, Eff2 and so on and are not reused after
        /// blocks are removed. Deserialized blocks do not advance the counter.
        /// </summary>
        internal static int s_NameCounter = 1;

        private string _name = string.Empty;

        /// <summary>
        /// The live collections exposed as Inputs and Outputs; the collection handlers keep user
        /// registration and PropertyChanged hooks in step with their contents.
        /// </summary>
        private ObservableCollection<IPWEfficiencyItem> _inputs = new ObservableCollection<IPWEfficiencyItem>();
        private ObservableCollection<IPWEfficiencyItem> _outputs = new ObservableCollection<IPWEfficiencyItem>();

        private IPWDiagram _diagram;
        /// <summary>
        /// Created in Construct and started or stopped by the acquisition state; it receives the
        /// registered formulas and MU providers.
        /// </summary>
        private IPWDataSlicer _dataSlicer;

        /// <summary>
        /// Formula operations of the last rtfdb generation, as returned by CreateFormulas. It is
        /// null before any generation or after one for an invalid block; results of rtfdb false
        /// generations are not kept here.
        /// </summary>
        private IReadOnlyList<IPWFormulaOperation> _RTFDB_formulas;
        
        private IPWHardwareManager _powerWizardHardwareManager;

        /// <summary>
        /// Selects which formulas CreateFormulas builds and which MU providers
        /// CreateMUDataProviders creates; it is serialized as an int.
        /// </summary>
        private PWEfficiencyDirections _efficiencyDirectionCalculation;

        /// <summary>
        /// Compared by reference in the Location setter; a loaded block without a stored location
        /// gets (-1, -1).
        /// </summary>
        private Tuple<int, int> _location;

        private LiveLayoutSetup _setup;

        private const string EFFICIENCYBLOCK_NAME = "Eff";

        private EfficiencyBlockMainMetersSetup _mainMetersSetup;

        /// <summary>
        /// The primary efficiency formula. It is the input-to-output one for Input_Output, Both and
        /// Mode, and the output-to-input one for Output_Input. MU providers and MapZDataProvider
        /// are based on it.
        /// </summary>
        private IPWFormulaInput _efficiency;
        private IPWFormulaInput _power_in;
        private IPWFormulaInput _power_out;
        private IPWFormulaInput _effInputToOutput;
        private IPWFormulaInput _powerLossInputToOutput;
        private IPWFormulaInput _effOutputToInput;
        private IPWFormulaInput _powerLossOutputToInput;
        private IPWFormulaInput _efficiencyMode;

        /// <summary>
        /// Averaged counterparts of the four direction formulas; only those of the generated
        /// directions are set.
        /// </summary>
        private IPWFormulaInput _effInputToOutput_mean;
        private IPWFormulaInput _powerLossInputToOutput_mean;
        private IPWFormulaInput _effOutputToInput_mean;
        private IPWFormulaInput _powerLossOutputToInput_mean;


        /// <summary>
        /// Stays true until an initial data provider selection leaves a non-empty list; serialized
        /// with the block.
        /// </summary>
        private bool _initMeterDataProvidersSetup = true;
        private bool _initDisplayDataProvidersSetup = true;

        /// <summary>
        /// Last name pushed to data provider groups by BeginDefer. It starts empty, so the first
        /// BeginDefer passes the empty string as the old group name.
        /// </summary>
        private string _previousName = string.Empty;

        /// <summary>
        /// Kept non-null by GenerateFormulas, which substitutes an empty list when no infos are
        /// produced.
        /// </summary>
        private IReadOnlyList<IPWMainMeterConfigSetupInfo> _possibleMainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();

        /// <summary>
        /// Maps original formula names to user formula names; serialized as two parallel lists.
        /// </summary>
        private ObservableDictionary<string, string> _userDefinedFormulaNames = new ObservableDictionary<string, string>();

        /// <summary>
        /// Null until first read through OptionalFormulas or restored by deserialization; the first
        /// read fills it from the preferences.
        /// </summary>
        private RangeObservableCollection<PWOptionalFormulas> _optionalFormulas;

        /// <summary>
        /// Objects told about group renames by UpdatePowerWizardDataProvidersGroup; registering the
        /// same callback twice has no effect.
        /// </summary>
        private List<IPWDataProvidersRename> _renameCallbacks = new List<IPWDataProvidersRename>();

        private IPWSetpointManager _setpointManager;

        /// <summary>
        /// Relative and absolute MU providers built for the primary efficiency. The list is
        /// replaced when formulas are generated, when an item's ValidMU changes, or when the
        /// setpoint manager is switched on.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> _muDataProviders;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EfficiencyBlock"/> class.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="powerWizardHardwareManager">The power wizard hardware manager.</param>
        public EfficiencyBlock(IPWDiagram diagram, IPWHardwareManager powerWizardHardwareManager)
        {
            // _diagram is set before naming because GetUniqueName checks uniqueness against the
            // diagram's blocks and reads the hardware manager through it. The counter is
            // post-incremented, so the first block requests "Eff1"; if that name is taken, the
            // result is "Eff_2".
            _diagram = diagram;

            SetName(string.Format("{0}{1}", EFFICIENCYBLOCK_NAME, s_NameCounter++));

            // ShowAllMeters starts false, here and in the deserialization constructor, before any
            // saved values are applied.
            _setup = new LiveLayoutSetup(this);
            _setup.ShowAllMeters = false;

            _mainMetersSetup = new EfficiencyBlockMainMetersSetup(this, this);

            _setpointManager = SetpointManager.Instance;

            // The initial collections are empty, so only the collection handlers get attached;
            // items added later register through them.
            HookInputs(_inputs);
            HookOutputs(_outputs);

            // The manager's PropertyChanged is hooked before Construct builds the slicer from the
            // manager and syncs it with the acquisition state.
            SetPowerWizardHardwareManager(powerWizardHardwareManager);

            Construct();
        }

        /// <summary>
        /// Reapplies display properties to the formulas held in the fields from the last
        /// generation.
        /// </summary>
        protected virtual void UpdateOperationPropertiesRTFDB()
        {
            UpdateOperationProperties(_efficiency, _power_in, _power_out, _effInputToOutput, _powerLossInputToOutput, _effOutputToInput, _powerLossOutputToInput, _efficiencyMode,
                _effInputToOutput_mean, _powerLossInputToOutput_mean, _effOutputToInput_mean, _powerLossOutputToInput_mean);
        }

        /// <summary>
        /// Sets unit and colour for each formula: watts for the two power sums and the two losses,
        /// percent for both efficiencies, and no unit for the mode formula. Each averaged formula
        /// then copies the properties of its source, so the sources are set first.
        /// </summary>
        private static void UpdateOperationProperties(IPWFormulaInput efficiency, IPWFormulaInput power_in, IPWFormulaInput power_out, IPWFormulaInput effInputToOutput, 
            IPWFormulaInput powerLossInputToOutput, IPWFormulaInput effOutputToInput, IPWFormulaInput powerLossOutputToInput, IPWFormulaInput efficiencyMode, IPWFormulaInput effInputToOutput_mean,
            IPWFormulaInput powerLossInputToOutput_mean, IPWFormulaInput effOutputToInput_mean, IPWFormulaInput powerLossOutputToInput_mean)
        {
            GenericFormulaHelper.SetOperationProperties(power_in, "W", true, PowerWizardColors.GetActivePowerNPhase(1, 1), 1d);
            GenericFormulaHelper.SetOperationProperties(power_out, "W", true, PowerWizardColors.GetActivePowerNPhase(1, 1), 1d);
            GenericFormulaHelper.SetOperationProperties(effInputToOutput, "%", true, PowerWizardColors.EFF, 1d);
            GenericFormulaHelper.SetOperationProperties(effOutputToInput, "%", true, PowerWizardColors.EFF, 1d);
            GenericFormulaHelper.SetOperationProperties(powerLossInputToOutput, "W", true, PowerWizardColors.GetActivePowerNPhase(1, 1), 1d);
            GenericFormulaHelper.SetOperationProperties(powerLossOutputToInput, "W", true, PowerWizardColors.GetActivePowerNPhase(1, 1), 1d);
            GenericFormulaHelper.SetOperationProperties(efficiencyMode, String.Empty, true, PowerWizardColors.EFF, 1d);

            GenericFormulaHelper.CopyOperationProperties(effInputToOutput_mean, effInputToOutput);
            GenericFormulaHelper.CopyOperationProperties(effOutputToInput_mean, effOutputToInput);
            GenericFormulaHelper.CopyOperationProperties(powerLossInputToOutput_mean, powerLossInputToOutput);
            GenericFormulaHelper.CopyOperationProperties(powerLossOutputToInput_mean, powerLossOutputToInput);
        }

        #endregion

        private Diagram Diagram
        {
            get { return _diagram as Diagram; }
        }

        #region IEfficiencyBlock Members
        IPWDiagram IPWEfficiencyBlock.Diagram
        {
            get
            {
                return Diagram;
            }
        }

        /// <summary>
        /// A different value goes through SetName, which may change it to keep names unique.
        /// Assigning "Eff1" while another block holds it reads back as "Eff_2".
        /// </summary>
        string IPWEfficiencyBlock.Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    SetName(value);
                }
            }
        }

        /// <summary>
        /// Rebuilds formulas for one database. For rtfdb true, the previous formulas and MU
        /// providers are unregistered and the formula fields released before anything new is built,
        /// so the slicer never holds providers from two generations. The new formulas, main meter
        /// infos and MU providers then replace them and are registered at the end. For rtfdb false,
        /// formulas are built and deployed but neither kept nor registered.
        /// </summary>
        void IPWEfficiencyBlock.GenerateFormulas(bool rtfdb, Dictionary<string, Dictionary<string, string>> userDefinedFormulas)
        {
            if (rtfdb)
            {
                UnregisterDataProviders(_dataSlicer, _RTFDB_formulas);
                UnregisterDataProviders(_dataSlicer, _muDataProviders);
                _RTFDB_formulas?.Dispose();
                _RTFDB_formulas = null;

                CleanupRTFDBFormulas();
            }

            // Valid accepts empty sides, but CreateFormulas returns null when either side is
            // empty, so such a block keeps _RTFDB_formulas null.
            if (((IPWEfficiencyBlock)this).Valid)
            {
                var formulas = CreateFormulas(rtfdb, userDefinedFormulas, out var possibleMainMeterConfigSetupInfos);
                if (rtfdb)
                {
                    _RTFDB_formulas = formulas;
                    _possibleMainMeterConfigSetupInfos = possibleMainMeterConfigSetupInfos ?? new List<IPWMainMeterConfigSetupInfo>();

                    // Built after CreateFormulas because it reads the _efficiency and the averaged
                    // and mode fields just stored there.
                    _muDataProviders = CreateMUDataProviders(_efficiency);
                }
            }
            else
            {
                if (rtfdb)
                {
                    _RTFDB_formulas = null;
                    _possibleMainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>(); //Cannot set to null, because WIN will still crash
                }
            }

            if (rtfdb)
            {
                //Maintain required main meter configs selection
                _mainMetersSetup?.InitMainMeterConfigSetup(this);

                // Register skips null lists and any provider that is unnamed or disabled.
                RegisterDataProviders(_dataSlicer, _RTFDB_formulas);
                RegisterDataProviders(_dataSlicer, _muDataProviders);
            }
        }

        /// <summary>
        /// Builds one block's formula text through GenericFormulaHelper and deploys it to the
        /// database. Returns null, with null infos, when either side is empty, when no item
        /// supplies a database, or (unless isLoaded) when a side has an invalid item or no non-null
        /// item. On success, possibleMainMeterConfigSetupInfos holds one NpTorque info listing the
        /// block's power, efficiency and loss providers for the chosen direction.
        /// </summary>
        private IReadOnlyList<IPWFormulaOperation> CreateFormulas(bool rtfdb,
                                                Dictionary<string, Dictionary<string, string>> userDefinedFormulas,
                                                out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos, //Needed for validity check of main meter config of measurement methods
                                                bool isLoaded = false)
        {
            possibleMainMeterConfigSetupInfos = null;

            if (_inputs.Count <= 0 || _outputs.Count <= 0)
            {
                return null;
            }

            if (!isLoaded)
            {
                if (!AllNonNullInputsValid() || !AllNonNullOutputsValid())
                {
                    return null;
                }
            }

            // The database comes from the first item that offers one for this flag.
            IPWFormulaDatabase db = GetDatabase(rtfdb);
            if (db == null)
            {
                return null;
            }

            using (GenericFormulaHelper helper = new GenericFormulaHelper(db.FormulaFactory))
            {
                IPWFormulaInput efficiency = null;

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                helper.AddComment("BLOCK Efficiency " + _name);
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                helper.AddRegionStart("Total active powers");

                helper.AddComment("START of total incomming active power");

                // Items that return no active power are left out of the sum. Inputs of 600 W and
                // 400 W give P_in = 1000 W. The list is cleared and reused for the outputs.
                List<IPWFormulaInput> operationsSumCollection = new List<IPWFormulaInput>();
                operationsSumCollection.Clear();
                foreach (IPWEfficiencyItem item in _inputs)
                {
                    IPWFormulaInput activePower = item?.GetActivePower(rtfdb);
                    if (activePower != null)
                    {
                        operationsSumCollection.Add(activePower);
                    }
                }
                // Named from the block name, e.g. "Eff1.P_in"; the output sum follows the same
                // scheme with ".P_out".
                IPWFormulaInput power_in = helper.AddSum(_name + ".P_in", _name, operationsSumCollection.ToArray());

                helper.AddComment("END of total incomming active power");
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
                helper.AddComment("START of total outgoing active power");

                operationsSumCollection.Clear();
                foreach (IPWEfficiencyItem item in _outputs)
                {
                    IPWFormulaInput activePower = item?.GetActivePower(rtfdb);
                    if (activePower != null)
                    {
                        operationsSumCollection.Add(activePower);
                    }
                }
                IPWFormulaInput power_out = helper.AddSum(_name + ".P_out", _name, operationsSumCollection.ToArray());

                helper.AddComment("END of total outgoing active power");

                helper.AddRegionEnd("Total active powers");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                helper.AddRegionStart("Efficiency and power loss calculations");

                IPWFormulaInput effInputToOutput = null;
                IPWFormulaInput powerLossInputToOutput = null;
                IPWFormulaInput effOutputToInput = null;
                IPWFormulaInput innerEfficiencyMode = null;
                IPWFormulaInput powerLossOutputToInput = null;
                IPWFormulaInput innerEffInputToOutput_mean = null;
                IPWFormulaInput innerPowerLossInputToOutput_mean = null;
                IPWFormulaInput innerEffOutputToInput_mean = null;
                IPWFormulaInput innerPowerLossOutputToInput_mean = null;

                List<IPWMainMeterConfigSetupInfo> innerPossibleMainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();

                // Each direction creates its own efficiency and loss formulas plus their averages
                // over the diagram's averaging time and sample inputs, which are null when there
                // is no Diagram. A direction value outside the four cases leaves only the two
                // sums, a null efficiency and an empty info list.
                switch (_efficiencyDirectionCalculation)
                {
                    case PWEfficiencyDirections.Input_Output:

                        helper.AddComment("START Efficiency (Eta) (Direction: input to output)");
                        helper.AddComment("Note: //  Efficiency (eta) = Output power / Input power  //  in [% ]");
                        // Example: P_in 1000 W and P_out 950 W give eta = 950 / 1000 × 100 = 95
                        // and P_loss = 1000 − 950 = 50 W. Values above 100, or negative losses,
                        // mean the power flows the other way.
                        IPWFormulaInput node1 = helper.CreateDivide(power_out, power_in);
                        effInputToOutput = helper.AddMultiplication(_name + "." + SpecialCharactersAndNames.ETA, _name, node1, new FormulaNumericalInput(100));
                        innerEffInputToOutput_mean = helper.AddAverageMean(effInputToOutput, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                        efficiency = effInputToOutput;
                        helper.AddComment("Note: //  Efficiency larger than 100% indicates system energy is flowing in opposite direction");
                        helper.AddComment("END Efficiency (Eta) (Direction: input to output)");

                        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                        helper.AddComment("START Power loss / Verlustleistung (Direction: input to output)");
                        helper.AddComment("Note: //  Power Loss = Input power - Output power  //  in [W ]");
                        powerLossInputToOutput = helper.AddSubtract(_name + ".P_loss", _name, power_in, power_out);
                        innerPowerLossInputToOutput_mean = helper.AddAverageMean(powerLossInputToOutput, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                        helper.AddComment("Note: //  Power loss being negative would indicate energy is flowing in opposite direction");
                        helper.AddComment("END Power loss / Verlustleistung (Direction: input to output)");

                        //Signale type assignment
                        effInputToOutput.SignalType = PWSignalType.Efficiency | PWSignalType.General;

                        //Main meter config setup
                        MainMeterConfigSetupInfo xxInfo = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.NpTorque);
                        // The info groups the providers that can back a main meter configuration
                        // for this block; formulas that are not data providers are added as null.
                        xxInfo.AddDataProvider(power_in as IPWDataProvider);
                        xxInfo.AddDataProvider(power_out as IPWDataProvider);
                        xxInfo.AddDataProvider(effInputToOutput as IPWDataProvider);
                        xxInfo.AddDataProvider(powerLossInputToOutput as IPWDataProvider);
                        innerPossibleMainMeterConfigSetupInfos?.Add(xxInfo);

                        break;

                    case PWEfficiencyDirections.Output_Input:

                        //To output to input
                        helper.AddComment("START Efficiency (Eta) (Direction: output to input)");
                        helper.AddComment("Note: //  Efficiency (eta) = Input power / Output power  //  in [% ]");
                        // Mirrors Input_Output with the powers swapped: P_out 1000 W and P_in 950
                        // W give eta 95 and P_loss 50 W.
                        IPWFormulaInput node2 = helper.CreateDivide(power_in, power_out);
                        effOutputToInput = helper.AddMultiplication(_name + "." + SpecialCharactersAndNames.ETA, _name, node2, new FormulaNumericalInput(100));
                        innerEffOutputToInput_mean = helper.AddAverageMean(effOutputToInput, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                        efficiency = effOutputToInput;
                        helper.AddComment("Note: //  Efficiency larger than 100% indicates system energy is flowing in opposite direction");
                        helper.AddComment("END Efficiency (Eta) (Direction: output to input)");

                        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                        helper.AddComment("START Power loss / Verlustleistung (Direction: output to input)");
                        helper.AddComment("Note: //  Power Loss = Output power - Input power  //  in [W ]");
                        powerLossOutputToInput = helper.AddSubtract(_name + ".P_loss", _name, power_out, power_in);
                        innerPowerLossOutputToInput_mean = helper.AddAverageMean(powerLossOutputToInput, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                        helper.AddComment("Note: //  Power loss being negative would indicate energy is flowing in opposite direction");
                        helper.AddComment("END Power loss / Verlustleistung (Direction: output to input)");

                        //Signale type assignment
                        effOutputToInput.SignalType = PWSignalType.Efficiency | PWSignalType.General;

                        //Main meter config setup
                        xxInfo = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.NpTorque);
                        xxInfo.AddDataProvider(power_in as IPWDataProvider);
                        xxInfo.AddDataProvider(power_out as IPWDataProvider);
                        xxInfo.AddDataProvider(effOutputToInput as IPWDataProvider);
                        xxInfo.AddDataProvider(powerLossOutputToInput as IPWDataProvider);
                        innerPossibleMainMeterConfigSetupInfos?.Add(xxInfo);

                        break;

                    case PWEfficiencyDirections.Both:

                        //Both directions, to be exported.

                        //To input to output
                        helper.AddComment("START Efficiency (Eta) (Direction: input to output)");
                        helper.AddComment("Note: //  Efficiency (eta) = Output power / Input power  //  in [% ]");
                        // Both directions are built side by side, with direction suffixes in their
                        // names, so the two eta formulas and the two loss formulas do not share a
                        // name. With P_in 1000 W and P_out 950 W, the input-to-output eta is 95
                        // and the output-to-input eta is about 105.3.
                        IPWFormulaInput node3 = helper.CreateDivide(power_out, power_in);
                        effInputToOutput = helper.AddMultiplication(_name + "." + SpecialCharactersAndNames.ETA + "_I" + SpecialCharactersAndNames.TO + "O", _name, node3, new FormulaNumericalInput(100));
                        innerEffInputToOutput_mean = helper.AddAverageMean(effInputToOutput, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                        // efficiency points at the input-to-output formula, so the primary
                        // efficiency and MapZDataProvider follow that direction.
                        efficiency = effInputToOutput;
                        helper.AddComment("Note: //  Efficiency larger than 100% indicates system energy is flowing in opposite direction");
                        helper.AddComment("END Efficiency (Eta) (Direction: input to output)");

                        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                        //To output to input
                        helper.AddComment("START Efficiency (Eta) (Direction: output to input)");
                        helper.AddComment("Note: //  Efficiency (eta) = Input power / Output power  //  in [% ]");
                        IPWFormulaInput node2b = helper.CreateDivide(power_in, power_out);
                        effOutputToInput = helper.AddMultiplication(_name + "." + SpecialCharactersAndNames.ETA + "_O" + SpecialCharactersAndNames.TO + "I", _name, node2b, new FormulaNumericalInput(100));
                        innerEffOutputToInput_mean = helper.AddAverageMean(effOutputToInput, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                        helper.AddComment("Note: //  Efficiency larger than 100% indicates system energy is flowing in opposite direction");
                        helper.AddComment("END Efficiency (Eta) (Direction: output to input)");

                        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                        //To input to output
                        helper.AddComment("START Power loss / Verlustleistung (Direction: input to output)");
                        helper.AddComment("Note: //  Power Loss = Input power - Output power  //  in [W ]");
                        powerLossInputToOutput = helper.AddSubtract(_name + ".P_loss_I" + SpecialCharactersAndNames.TO + "O", _name, power_in, power_out);
                        innerPowerLossInputToOutput_mean = helper.AddAverageMean(powerLossInputToOutput, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                        helper.AddComment("Note: //  Power loss being negative would indicate energy is flowing in opposite direction");
                        helper.AddComment("END Power loss / Verlustleistung (Direction: input to output)");

                        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                        //To output to input
                        helper.AddComment("START Power loss / Verlustleistung (Direction: output to input)");
                        helper.AddComment("Note: //  Power Loss = Output power - Input power  //  in [W ]");
                        powerLossOutputToInput = helper.AddSubtract(_name + ".P_loss_O" + SpecialCharactersAndNames.TO + "I", _name, power_out, power_in);
                        innerPowerLossOutputToInput_mean = helper.AddAverageMean(powerLossOutputToInput, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                        helper.AddComment("Note: //  Power loss being negative would indicate energy is flowing in opposite direction");
                        helper.AddComment("END Power loss / Verlustleistung (Direction: output to input)");

                        //Signale type assignment
                        effInputToOutput.SignalType = PWSignalType.Efficiency | PWSignalType.General;
                        effOutputToInput.SignalType = PWSignalType.Efficiency | PWSignalType.General;

                        //Main meter config setup
                        xxInfo = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.NpTorque);
                        xxInfo.AddDataProvider(power_in as IPWDataProvider);
                        xxInfo.AddDataProvider(power_out as IPWDataProvider);
                        xxInfo.AddDataProvider(effInputToOutput as IPWDataProvider);
                        xxInfo.AddDataProvider(powerLossInputToOutput as IPWDataProvider);
                        xxInfo.AddDataProvider(effOutputToInput as IPWDataProvider);
                        xxInfo.AddDataProvider(powerLossOutputToInput as IPWDataProvider);
                        innerPossibleMainMeterConfigSetupInfos?.Add(xxInfo);

                        break;

                    case PWEfficiencyDirections.Mode:
                        
                        helper.AddComment("START Efficiency (Eta) (as ≤100% and mode)");
                        helper.AddComment("Note: //  Efficiency (eta) = Power flowing out of component / Power flowing into component  //  in [% ]");
                        // The efficiency value comes from CreateEfficiencyValue using both powers
                        // and the EffMode formula, is scaled by 100, and is stored in the
                        // input-to-output slot. Power loss uses the mode formula too, and no
                        // output-to-input formulas exist in this mode.
                        innerEfficiencyMode = helper.AddEfficiencyMode(_name + ".EffMode", _name, power_in, power_out);
                        IPWFormulaInput efficiencyValue = helper.CreateEfficiencyValue(power_in, power_out, innerEfficiencyMode);
                        effInputToOutput = helper.AddMultiplication(_name + "." + SpecialCharactersAndNames.ETA, _name, efficiencyValue, new FormulaNumericalInput(100));
                        innerEffInputToOutput_mean = helper.AddAverageMean(effInputToOutput, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                        efficiency = effInputToOutput;
                        helper.AddComment("END Efficiency (Eta) (as ≤100% and mode)");

                        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                        helper.AddComment("START Power loss / Verlustleistung");
                        helper.AddComment("Note: //  Power Loss = Power flowing into component - Power flowing out of component  //  in [W ]");
                        powerLossInputToOutput = helper.AddPowerLoss(_name + ".P_loss", _name, power_in, power_out, innerEfficiencyMode);
                        innerPowerLossInputToOutput_mean = helper.AddAverageMean(powerLossInputToOutput, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                        helper.AddComment("END Power loss / Verlustleistung");

                        //Signale type assignment
                        effInputToOutput.SignalType = PWSignalType.Efficiency | PWSignalType.General;

                        //Main meter config setup
                        xxInfo = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.NpTorque);
                        xxInfo.AddDataProvider(power_in as IPWDataProvider);
                        xxInfo.AddDataProvider(power_out as IPWDataProvider);
                        xxInfo.AddDataProvider(effInputToOutput as IPWDataProvider);
                        xxInfo.AddDataProvider(powerLossInputToOutput as IPWDataProvider);
                        innerPossibleMainMeterConfigSetupInfos?.Add(xxInfo);

                        break;
                }

                helper.AddRegionEnd("Efficiency and power loss calculations");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                // Each built formula is stored in its field through StoreFormula together with the
                // helper; directions that were not built pass null.
                MeasurementMethods.MeasurementMethod.StoreFormula(ref _efficiency, efficiency, helper);

                MeasurementMethods.MeasurementMethod.StoreFormula(ref _power_in, power_in, helper);
                MeasurementMethods.MeasurementMethod.StoreFormula(ref _power_out, power_out, helper);
                MeasurementMethods.MeasurementMethod.StoreFormula(ref _effInputToOutput, effInputToOutput, helper);
                MeasurementMethods.MeasurementMethod.StoreFormula(ref _powerLossInputToOutput, powerLossInputToOutput, helper);
                MeasurementMethods.MeasurementMethod.StoreFormula(ref _effOutputToInput, effOutputToInput, helper);
                MeasurementMethods.MeasurementMethod.StoreFormula(ref _powerLossOutputToInput, powerLossOutputToInput, helper);
                MeasurementMethods.MeasurementMethod.StoreFormula(ref _efficiencyMode, innerEfficiencyMode, helper);

                MeasurementMethods.MeasurementMethod.StoreFormula(ref _effInputToOutput_mean, innerEffInputToOutput_mean, helper);
                MeasurementMethods.MeasurementMethod.StoreFormula(ref _powerLossInputToOutput_mean, innerPowerLossInputToOutput_mean, helper);
                MeasurementMethods.MeasurementMethod.StoreFormula(ref _effOutputToInput_mean, innerEffOutputToInput_mean, helper);
                MeasurementMethods.MeasurementMethod.StoreFormula(ref _powerLossOutputToInput_mean, innerPowerLossOutputToInput_mean, helper);

                //Update more operations properties if necessary
                UpdateOperationProperties(efficiency, power_in, power_out, effInputToOutput, powerLossInputToOutput, effOutputToInput, powerLossOutputToInput,
                    innerEfficiencyMode, innerEffInputToOutput_mean, innerPowerLossInputToOutput_mean, innerEffOutputToInput_mean, innerPowerLossOutputToInput_mean);

                // Deploys the operations under the block's name together with userDefinedFormulas
                // before the copy is returned.
                db.DeployRegion(_name, helper.Operations, userDefinedFormulas, false);

                possibleMainMeterConfigSetupInfos = innerPossibleMainMeterConfigSetupInfos;

                // The copy is taken inside the using block, before the helper is disposed.
                return new List<IPWFormulaOperation>(helper.Operations);
            }
        }

        /// <summary>
        /// The live collection: adding or removing items runs the collection handlers immediately.
        /// </summary>
        ObservableCollection<IPWEfficiencyItem> IPWEfficiencyBlock.Inputs
        {
            get { return _inputs; }
        }
        
        ObservableCollection<IPWEfficiencyItem> IPWEfficiencyBlock.Outputs
        {
            get { return _outputs; }
        }

        IPWDataSlicer IPWEfficiencyBlock.DataSlicer
        {
            get { return _dataSlicer; }
        }

        /// <summary>
        /// Only notifies; no formula is rebuilt here. CreateFormulas and CreateMUDataProviders read
        /// the new value when they next run.
        /// </summary>
        PWEfficiencyDirections IPWEfficiencyBlock.EfficiencyDirectionCalculation
        {
            get { return _efficiencyDirectionCalculation; }
            set
            {
                if(_efficiencyDirectionCalculation != value)
                {
                    _efficiencyDirectionCalculation = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Pushes a rename made since the last call to the data provider groups, with _previousName
        /// as the old group name. An unchanged name does nothing.
        /// </summary>
        void IPWEfficiencyBlock.BeginDefer()
        {
            if (!String.Equals(_previousName, _name))
            {
                UpdatePowerWizardDataProvidersGroup(_previousName, _name, true);
                _previousName = _name;
            }
        }

        /// <summary>
        /// Renames the group in the display, meter and main meter selections and tells every rename
        /// callback. With notifyParent it also asks the parent Diagram to do the same; a parent
        /// that is not a Diagram is skipped.
        /// </summary>
        internal void UpdatePowerWizardDataProvidersGroup(string oldGroupName, string newGroupName, bool notifyParent)
        {
            DataProviderHelper.UpdatePowerWizardDataProvidersGroup(_setup.DisplayDataProvidersSetup.SelectedDataProviders, oldGroupName, newGroupName);
            DataProviderHelper.UpdatePowerWizardDataProvidersGroup(_setup.MeterDataProvidersSetup.SelectedDataProviders, oldGroupName, newGroupName);
            DataProviderHelper.UpdatePowerWizardDataProvidersGroup(_mainMetersSetup.MeterDataProvidersSetup.SelectedDataProviders, oldGroupName, newGroupName);

            foreach (var callback in _renameCallbacks)
            {
                callback.UpdateDataProvidersIdentifiers(oldGroupName, newGroupName);
            }

            if (notifyParent)
            {
                Diagram parent = _diagram as Diagram;
                parent?.UpdatePowerWizardDataProvidersGroup(this, oldGroupName, newGroupName);
            }
        }

        /// <summary>
        /// Refreshes the display selection and then the meter selections, with initialization
        /// allowed. Both available-provider lists are then announced as changed, so listeners read
        /// them again.
        /// </summary>
        void IPWEfficiencyBlock.EndDefer()
        {
            UpdateDisplayPowerWizardDataProviders(true);
            UpdateMeterPowerWizardDataProviders(true);

            NotifyPropertyChanged("AvailableAsyncDataProviders");
            NotifyPropertyChanged("AvailableSignalDataProviders");
        }

        /// <summary>
        /// True when every non-null input and output is Valid. Null items are skipped, so empty
        /// sides count as valid even though CreateFormulas refuses them.
        /// </summary>
        bool IPWEfficiencyBlock.Valid
        {
            get
            {
                foreach(IPWEfficiencyItem item in _inputs)
                {
                    if(item != null)
                    {
                        if(!item.Valid)
                        {
                            return false;
                        }
                    }
                }

                foreach (IPWEfficiencyItem item in _outputs)
                {
                    if (item != null)
                    {
                        if (!item.Valid)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }
        
        /// <summary>
        /// Gives one formatted message per invalid item, inputs first and then outputs; the list is
        /// empty whenever Valid is true.
        /// </summary>
        IReadOnlyCollection<string> IPWEfficiencyBlock.InvalidReasons
        {
            get
            {
                List<string> reasons = new List<string>();

                foreach (IPWEfficiencyItem item in _inputs)
                {
                    if (item != null)
                    {
                        if (!item.Valid)
                        {
                            reasons.Add(String.Format(Properties.Resources.IDS_ERROR_NO_VALID_EFFICIENCY_INPUT, item.Name));
                        }
                    }
                }

                foreach (IPWEfficiencyItem item in _outputs)
                {
                    if (item != null)
                    {
                        if (!item.Valid)
                        {
                            reasons.Add(String.Format(Properties.Resources.IDS_ERROR_NO_VALID_EFFICIENCY_OUTPUT, item.Name));
                        }
                    }
                }

                return reasons;
            }
        }

        IPWMainMeterSetup IPWEfficiencyBlock.MainMetersSetup
        {
            get { return _mainMetersSetup; }
        }

        /// <summary>
        /// Holds only the rtfdb generation; null before that generation or after one for an invalid
        /// block.
        /// </summary>
        IReadOnlyList<IPWFormulaOperation> IPWEfficiencyBlock.Formulas
        {
            get { return _RTFDB_formulas; }
        }

        /// <summary>
        /// The setter compares by reference, so assigning the same dictionary does not notify even
        /// if its contents changed.
        /// </summary>
        ObservableDictionary<string, string> IPWEfficiencyBlock.UserDefinedFormulaNames
        {
            set
            {
                if (ReferenceEquals(_userDefinedFormulaNames, value))
                    return;

                _userDefinedFormulaNames = value;

                NotifyPropertyChanged();
            }

            get { return _userDefinedFormulaNames; }
        }

        #endregion

        #region IBlockLocation Members
        /// <summary>
        /// Compared by reference: assigning a new Tuple(10, 20) over another Tuple(10, 20) still
        /// replaces it and notifies.
        /// </summary>
        Tuple<int, int> IPWBlockLocation.Location
        {
            get
            {
                return _location;
            }
            set
            {
                if (!Object.ReferenceEquals(value, _location))
                {
                    _location = value;
                    NotifyPropertyChanged();
                }
            }
        }
        #endregion

        /// <summary>
        /// Computed from the current items on every read.
        /// </summary>
        IReadOnlyList<PWOptionalFormulas> IPWEfficiencyBlock.PossibleOptionalFormulas
        {
            get
            {
                return GetPossibleOptionalFormulas();
            }
        }

        /// <summary>
        /// Created on first read as the preference defaults restricted to what the current items
        /// allow. Defaults that include MeasurementUncertaintyAnalysis, with items that cannot
        /// offer it, give an empty collection.
        /// </summary>
        RangeObservableCollection<PWOptionalFormulas> IPWEfficiencyBlock.OptionalFormulas
        {
            get
            {
                if (_optionalFormulas == null)
                {
                    _optionalFormulas = new RangeObservableCollection<PWOptionalFormulas>(Preferences.Instance.OptionalFormulasDefault.Intersect(GetPossibleOptionalFormulas()));
                }

                return _optionalFormulas;
            }
        }

        /// <summary>
        /// For each side, intersects the possible optional formulas of every measurement point's
        /// method, ignoring other items and null methods. Only MeasurementUncertaintyAnalysis can
        /// enter the result, and only when both the input side and the output side allow it.
        /// </summary>
        private IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
        {
            List<PWOptionalFormulas> possibleOptionalFormulas = new List<PWOptionalFormulas>();

            List<PWOptionalFormulas> commonInputsOptionalFormulas = new List<PWOptionalFormulas>();
            List<PWOptionalFormulas> commonOutputsOptionalFormulas = new List<PWOptionalFormulas>();

            foreach (IPWEfficiencyItem item in _inputs)
            {
                if (item is IPWMeasurementPoint)
                {
                    IPWMeasurementMethod measurementMethod = ((IPWMeasurementPoint)item).MeasurementMethod;
                    if (measurementMethod != null)
                    {
                        if (commonInputsOptionalFormulas.Count == 0)
                        {
                            commonInputsOptionalFormulas.AddRange((List<PWOptionalFormulas>)measurementMethod.PossibleOptionalFormulas);
                        }
                        else
                        {
                            commonInputsOptionalFormulas = commonInputsOptionalFormulas.Intersect((List<PWOptionalFormulas>)measurementMethod.PossibleOptionalFormulas).ToList();
                        }
                    }
                }
            }

            foreach (IPWEfficiencyItem item in _outputs)
            {
                if (item is IPWMeasurementPoint)
                {
                    IPWMeasurementMethod measurementMethod = ((IPWMeasurementPoint)item).MeasurementMethod;
                    if (measurementMethod != null)
                    {
                        if (commonOutputsOptionalFormulas.Count == 0)
                        {
                            commonOutputsOptionalFormulas.AddRange((List<PWOptionalFormulas>)measurementMethod.PossibleOptionalFormulas);
                        }
                        else
                        {
                            commonOutputsOptionalFormulas = commonOutputsOptionalFormulas.Intersect((List<PWOptionalFormulas>)measurementMethod.PossibleOptionalFormulas).ToList();
                        }
                    }
                }
            }

            //Measurement units optional analysis
            if (commonInputsOptionalFormulas.Contains(PWOptionalFormulas.MeasurementUncertaintyAnalysis) &&
                commonOutputsOptionalFormulas.Contains(PWOptionalFormulas.MeasurementUncertaintyAnalysis))
            {
                possibleOptionalFormulas.Add(PWOptionalFormulas.MeasurementUncertaintyAnalysis);
            }

            return possibleOptionalFormulas;
        }

        #region DataProviders
        /// <summary>
        /// Builds MU providers only when MeasurementUncertaintyAnalysis is selected, the setpoint
        /// manager is Enabled and efficiency is non-null; otherwise the list is empty. Each pair is
        /// a relative provider followed by an absolute one that wraps it.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> CreateMUDataProviders(IPWFormulaInput efficiency)
        {
            List<IPWDataProvider> providers = new List<IPWDataProvider>();

            if (_optionalFormulas?.Contains(PWOptionalFormulas.MeasurementUncertaintyAnalysis) ?? false)
            {
                if (_setpointManager?.Enabled ?? false)
                {
                    if (efficiency != null)
                    {
                        //Inputs
                        List<IPWMUDataProvider> inputsMU = new List<IPWMUDataProvider>();
                        // Every input measurement point must have a method with an MUDataProvider.
                        // A single missing one makes the whole result empty, even when other
                        // points have one. Items that are not measurement points are ignored.
                        foreach (IPWEfficiencyItem item in _inputs)
                        {
                            if (item is IPWMeasurementPoint)
                            {
                                IPWMeasurementMethod measurementMethod = ((IPWMeasurementPoint)item).MeasurementMethod;
                                if (measurementMethod == null || measurementMethod.MUDataProvider == null)
                                {
                                    return providers;
                                }
                                inputsMU.Add(measurementMethod.MUDataProvider);
                            }
                        }

                        //Outputs
                        List<IPWMUDataProvider> outputsMU = new List<IPWMUDataProvider>();
                        // The same all-or-nothing check applies to the output measurement points.
                        foreach (IPWEfficiencyItem item in _outputs)
                        {
                            if (item is IPWMeasurementPoint)
                            {
                                IPWMeasurementMethod measurementMethod = ((IPWMeasurementPoint)item).MeasurementMethod;
                                if (measurementMethod == null || measurementMethod.MUDataProvider == null)
                                {
                                    return providers;
                                }
                                outputsMU.Add(measurementMethod.MUDataProvider);
                            }
                        }

                        // The averaging mode from Preferences decides the formula the providers
                        // follow. Off uses the instantaneous efficiency. The AFTER modes pass the
                        // averaged formula together with its instantaneous source. The BEFORE
                        // modes pass the efficiency in both places. Any other mode adds nothing.
                        // Input_Output, Output_Input and Mode each give two providers; Both gives
                        // four.
                        switch (_efficiencyDirectionCalculation)
                        {
                            case PWEfficiencyDirections.Input_Output:
                                {
                                    if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.Off)
                                    {
                                        IPWMUDataProvider mu = new EfficiencyMUDataProviderRel(_effInputToOutput as IPWDataProvider, null, inputsMU, outputsMU, this);
                                        providers.Add(mu);

                                        IPWMUDataProvider muAbs = new MUDataProviderAbs(_effInputToOutput as IPWDataProvider, mu);
                                        providers.Add(muAbs);
                                    }
                                    else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AFTER_MULTICHANNEL || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AFTER_FORMULA_RESULTS)
                                    {
                                        IPWMUDataProvider mu = new AverageEfficiencyMUDataProviderRel(_effInputToOutput_mean as IPWDataProvider, _effInputToOutput as IPWDataProvider, null, inputsMU, outputsMU, this);
                                        providers.Add(mu);

                                        IPWMUDataProvider muAbs = new MUDataProviderAbs(_effInputToOutput_mean as IPWDataProvider, mu);
                                        providers.Add(muAbs);
                                    }
                                    else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.BEFORE_FORMULA || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.BEFORE_MULTICHANNEL)
                                    {
                                        IPWMUDataProvider mu = new AverageEfficiencyMUDataProviderRel(efficiency as IPWDataProvider, efficiency as IPWDataProvider, null, inputsMU, outputsMU, this);
                                        providers.Add(mu);

                                        IPWMUDataProvider muAbs = new MUDataProviderAbs(efficiency as IPWDataProvider, mu);
                                        providers.Add(muAbs);
                                    }
                                }
                                break;
                            case PWEfficiencyDirections.Output_Input:
                                {
                                    if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.Off)
                                    {
                                        // For output-to-input, the output MU list comes first and
                                        // the input list second, the reverse of input-to-output.
                                        IPWMUDataProvider mu = new EfficiencyMUDataProviderRel(efficiency as IPWDataProvider, null, outputsMU, inputsMU, this);
                                        providers.Add(mu);

                                        IPWMUDataProvider muAbs = new MUDataProviderAbs(efficiency as IPWDataProvider, mu);
                                        providers.Add(muAbs);
                                    }
                                    else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AFTER_MULTICHANNEL || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AFTER_FORMULA_RESULTS)
                                    {
                                        IPWMUDataProvider mu = new AverageEfficiencyMUDataProviderRel(_effOutputToInput_mean as IPWDataProvider, _effOutputToInput as IPWDataProvider, null, outputsMU, inputsMU, this);
                                        providers.Add(mu);

                                        IPWMUDataProvider muAbs = new MUDataProviderAbs(_effOutputToInput_mean as IPWDataProvider, mu);
                                        providers.Add(muAbs);
                                    }
                                    else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.BEFORE_FORMULA || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.BEFORE_MULTICHANNEL)
                                    {
                                        IPWMUDataProvider mu = new AverageEfficiencyMUDataProviderRel(efficiency as IPWDataProvider, efficiency as IPWDataProvider, null, outputsMU, inputsMU, this);
                                        providers.Add(mu);

                                        IPWMUDataProvider muAbs = new MUDataProviderAbs(efficiency as IPWDataProvider, mu);
                                        providers.Add(muAbs);
                                    }
                                }
                                break;
                            case PWEfficiencyDirections.Both:
                                {
                                    if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.Off)
                                    {
                                        IPWMUDataProvider mu = new EfficiencyMUDataProviderRel(efficiency as IPWDataProvider, null, inputsMU, outputsMU, this);
                                        providers.Add(mu);

                                        IPWMUDataProvider muAbs = new MUDataProviderAbs(efficiency as IPWDataProvider, mu);
                                        providers.Add(muAbs);

                                        // The second pair covers the output-to-input formula,
                                        // again with the MU lists swapped.
                                        mu = new EfficiencyMUDataProviderRel(_effOutputToInput as IPWDataProvider, null, outputsMU, inputsMU, this);
                                        providers.Add(mu);

                                        muAbs = new MUDataProviderAbs(_effOutputToInput as IPWDataProvider, mu);
                                        providers.Add(muAbs);
                                    }
                                    else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AFTER_MULTICHANNEL || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AFTER_FORMULA_RESULTS)
                                    {
                                        IPWMUDataProvider mu = new AverageEfficiencyMUDataProviderRel(_effInputToOutput_mean as IPWDataProvider, _effInputToOutput as IPWDataProvider, null, inputsMU, outputsMU, this);
                                        providers.Add(mu);

                                        IPWMUDataProvider muAbs = new MUDataProviderAbs(_effInputToOutput_mean as IPWDataProvider, mu);
                                        providers.Add(muAbs);

                                        mu = new AverageEfficiencyMUDataProviderRel(_effOutputToInput_mean as IPWDataProvider, _effOutputToInput as IPWDataProvider, null, outputsMU, inputsMU, this);
                                        providers.Add(mu);

                                        muAbs = new MUDataProviderAbs(_effOutputToInput_mean as IPWDataProvider, mu);
                                        providers.Add(muAbs);
                                    }
                                    else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.BEFORE_FORMULA || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.BEFORE_MULTICHANNEL)
                                    {
                                        IPWMUDataProvider mu = new AverageEfficiencyMUDataProviderRel(efficiency as IPWDataProvider, efficiency as IPWDataProvider, null, inputsMU, outputsMU, this);
                                        providers.Add(mu);

                                        IPWMUDataProvider muAbs = new MUDataProviderAbs(efficiency as IPWDataProvider, mu);
                                        providers.Add(muAbs);

                                        mu = new AverageEfficiencyMUDataProviderRel(_effOutputToInput as IPWDataProvider, _effOutputToInput as IPWDataProvider, null, outputsMU, inputsMU, this);
                                        providers.Add(mu);

                                        muAbs = new MUDataProviderAbs(_effOutputToInput as IPWDataProvider, mu);
                                        providers.Add(muAbs);
                                    }
                                }
                                break;
                            case PWEfficiencyDirections.Mode:
                                {
                                    if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.Off)
                                    {
                                        // Mode also passes the EffMode formula to the relative
                                        // provider.
                                        IPWMUDataProvider mu = new EfficiencyMUDataProviderRel(efficiency as IPWDataProvider, _efficiencyMode as IPWDataProvider, inputsMU, outputsMU, this);
                                        providers.Add(mu);

                                        IPWMUDataProvider muAbs = new MUDataProviderAbs(efficiency as IPWDataProvider, mu);
                                        providers.Add(muAbs);
                                    }
                                    else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AFTER_MULTICHANNEL || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AFTER_FORMULA_RESULTS)
                                    {
                                        IPWMUDataProvider mu = new AverageEfficiencyMUDataProviderRel(_effInputToOutput_mean as IPWDataProvider, _effInputToOutput as IPWDataProvider, _efficiencyMode as IPWDataProvider, inputsMU, outputsMU, this);
                                        providers.Add(mu);

                                        IPWMUDataProvider muAbs = new MUDataProviderAbs(_effInputToOutput_mean as IPWDataProvider, mu);
                                        providers.Add(muAbs);
                                    }
                                    else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.BEFORE_FORMULA || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.BEFORE_MULTICHANNEL)
                                    {
                                        IPWMUDataProvider mu = new AverageEfficiencyMUDataProviderRel(efficiency as IPWDataProvider, efficiency as IPWDataProvider, _efficiencyMode as IPWDataProvider, inputsMU, outputsMU, this);
                                        providers.Add(mu);

                                        IPWMUDataProvider muAbs = new MUDataProviderAbs(efficiency as IPWDataProvider, mu);
                                        providers.Add(muAbs);
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            return providers;
        }
        #endregion

        #region IPWDisplaySetup
        /// <summary>
        /// Localized text for the current direction; empty for an unknown value.
        /// </summary>
        string IPWEfficiencyBlock.EfficiencyDirectionText
        {
            get
            {
                return (string)GetFormattedText(((IPWEfficiencyBlock)this).EfficiencyDirectionCalculation);
            }
        }

        /// <summary>
        /// Forwards to the live layout setup and notifies only when the value actually changes; the
        /// setup properties that follow use the same pattern.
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
                    NotifyPropertyChanged();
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
                    NotifyPropertyChanged();
                }
            }
        }

        IPWDataProvidersSetup IPWDisplaySetup.DataProvidersSetup
        {
            // Null-conditional, so this returns null once disposal has released the setup.
            get { return _setup?.DisplayDataProvidersSetup; }
        }
        #endregion

        #region IPWMeterSetup

        IPWDataProvidersSetup IPWMeterSetup.DataProvidersSetup
        {
            get { return _setup.MeterDataProvidersSetup; }
        }

        PWMeterStyles IPWMeterSetup.MeterStyle
        {
            get { return _setup.MeterStyle; }
            set
            {
                if (_setup.MeterStyle != value)
                {
                    _setup.MeterStyle = value;
                    NotifyPropertyChanged();
                }
            }
        }

        int IPWMeterSetup.NumberOfColumns
        {
            get { return _setup.NumberOfColumns; }
            set
            {
                // Setting an equal value returns early without notifying.
                if (_setup.NumberOfColumns == value)
                {
                    return;
                }

                _setup.NumberOfColumns = value;
                NotifyPropertyChanged();
            }
        }

        bool IPWMeterSetup.ShowAll
        {
            get { return _setup.ShowAllMeters; }
            set
            {
                if (_setup.ShowAllMeters == value)
                {
                    return;
                }

                _setup.ShowAllMeters = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Public, unlike the other setup members; equal strings return early without notifying.
        /// </summary>
        public string LinkedDisplayName
        {
            get
            {
                return _setup.LinkedDisplayName;
            }
            set
            {
                if (_setup.LinkedDisplayName == value)
                {
                    return;
                }

                _setup.LinkedDisplayName = value;
                NotifyPropertyChanged();
            }
        }
        #endregion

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
                    NotifyPropertyChanged();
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
                    NotifyPropertyChanged();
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

                    NotifyPropertyChanged();
                }
            }
        }

        #region Disposing
        /// <summary>
        /// Raised at the start of DisposeInternal, before any member is released.
        /// </summary>
        private void NotifyDisposing()
        {
            _disposing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Private backing event for the explicitly implemented IPWDisposing.Disposing.
        /// </summary>
        private event EventHandler _disposing;
        event EventHandler IPWDisposing.Disposing
        {
            add { _disposing += value; }
            remove { _disposing -= value; }
        }
        #endregion

        #region DataProvidersSource

        /// <summary>
        /// A new list is gathered on every read, so callers see the current items.
        /// </summary>
        IReadOnlyList<IPWDataProvider> IPWDataProvidersSource.AvailableAsyncDataProviders
        {
            get
            {
                return GetAllAvailableMeterDataProviders();
            }
        }

        IReadOnlyList<IPWDataProvider> IPWDataProvidersSource.AvailableSignalDataProviders
        {
            get
            {
                return GetAllAvailableDisplayDataProviders();
            }
        }

        /// <summary>
        /// A callback that is already present is not added again.
        /// </summary>
        void IPWDataProvidersSource.RegisterDataProvidersRenameCallback(IPWDataProvidersRename callback)
        {
            if (_renameCallbacks.Contains(callback))
            {
                return;
            }

            _renameCallbacks.Add(callback);
        }

        void IPWDataProvidersSource.UnregisterDataProvidersRenameCallback(IPWDataProvidersRename callback)
        {
            // Removing a callback that was never registered does nothing.
            _renameCallbacks.Remove(callback);
        }
        #endregion

        #region IPWPreferredSetpointSetup Members
        /// <summary>
        /// The same gathered meter providers of inputs, outputs and the block.
        /// </summary>
        IReadOnlyList<IPWDataProvider> IPWPreferredSetpointSetup.TableDataProviders
        {
            get
            {
                //Return all the input and output data providers
                return GetAllAvailableMeterDataProviders();
            }
        }

        /// <summary>
        /// Speed of the single mechanical method serves as the X axis. The result is null when
        /// there is no such method or more than one, or when Speed is not an IPWDataProvider.
        /// </summary>
        IPWDataProvider IPWPreferredSetpointSetup.MapXDataProvider
        {
            get
            {
                IPWMechanicalMeasurementMethod method = GetMechanicalMeasurementMethod();
                return method?.Speed as IPWDataProvider;
            }
        }

        /// <summary>
        /// Torque of the same single mechanical method serves as the Y axis, with the same null
        /// cases.
        /// </summary>
        IPWDataProvider IPWPreferredSetpointSetup.MapYDataProvider
        {
            get
            {
                IPWMechanicalMeasurementMethod method = GetMechanicalMeasurementMethod();
                return method?.Torque as IPWDataProvider;
            }
        }

        /// <summary>
        /// The stored primary efficiency; null before any formulas are generated and after cleanup.
        /// </summary>
        IPWDataProvider IPWPreferredSetpointSetup.MapZDataProvider
        {
            get
            {
                return _efficiency as IPWDataProvider;
            }
        }
        #endregion
    }
}
