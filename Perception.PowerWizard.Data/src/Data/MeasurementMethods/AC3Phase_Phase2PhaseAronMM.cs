/*
 * Builds the formula set for a three-phase measurement taken with two line-to-line voltages (u_12,
 * u_32) and two line currents (i_1, i_3), which is the two-wattmeter (Aron) arrangement.
 * CreateFormulas aliases the four channels and derives the phase voltages u_1, u_2, u_3 and the
 * third current i_2 from them. It then passes the six signals to the base class's three-phase
 * builders and adds phase-to-phase fundamental values through
 * AddPhaseToPhaseFundamentalOperations. The resulting inputs are kept in fields so
 * UpdateOperationPropertiesRTFDB can reapply units and colours and CreatePowerMUDataProviders can
 * build power providers, and CleanupRTFDBFormulas drops them before a rebuild.
 */
namespace Perception.PowerWizard.Data.MeasurementMethods
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using Formula;
    using Interfaces;
    using Perception.Win32;
    using Shared;
    using Perception.PowerWizard.Data.ConfigSetups;
    using Perception.PowerWizard.Data.DataHandling;
    using Preferences = Data.Preferences;
    using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;

    /// <summary>
    /// Measurement method for a three-phase system with no measured neutral. The phase-to-ground
    /// quantities are computed from two line voltages and two line currents, so every downstream
    /// builder sees a full three-phase set. The DQ0 and space-vector interfaces are implemented
    /// explicitly and forward to the base-class members of the same name.
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    internal class AC3Phase_Phase2PhaseAronMM : ElectricalMeasurementMethod, IDQ0Settings, ISpaceVectorSettings
    {
        #region Variable Declarations

        /// <summary>
        /// Aliases of the two measured line-to-line voltage channels, set by CreateFormulas and
        /// reset to null by CleanupRTFDBFormulas.
        /// </summary>
        private IPWFormulaInput? _voltage_12;
        private IPWFormulaInput? _voltage_32;

        /// <summary>
        /// Current aliases: _current_1 and _current_3 wrap measured channels, and _current_2 holds
        /// the derived -i_1 - i_3.
        /// </summary>
        private IPWFormulaInput? _current_1;
        private IPWFormulaInput? _current_2;
        private IPWFormulaInput? _current_3;

        /// <summary>
        /// Phase voltages derived from u_12 and u_32 so that the three of them sum to zero.
        /// </summary>
        private IPWFormulaInput? _voltage_1;
        private IPWFormulaInput? _voltage_2;
        private IPWFormulaInput? _voltage_3;

        /// <summary>
        /// Results of AddPhaseToPhaseFundamentalOperations. Each list has one entry per line
        /// voltage, paired by index with the current of the same position (u_12 with i_1, u_32 with
        /// i_3). These lists stay empty when that step returns early.
        /// </summary>
        private List<IPWFormulaInput> _U_funds_xy = new List<IPWFormulaInput>();
        private List<IPWFormulaInput> _I_funds = new List<IPWFormulaInput>();
        private List<IPWFormulaInput> _P_funds_xy = new List<IPWFormulaInput>();
        /// <summary>
        /// Sum of the per-pair fundamental powers and its averaged form. The averaged value is used
        /// by the hybrid averaging modes in CreatePowerMUDataProviders.
        /// </summary>
        private IPWFormulaInput? _P_fund_xy;
        private IPWFormulaInput? _P_fund_xy_Avg;
        private List<IPWFormulaInput> _cos_phi_funds_xy = new List<IPWFormulaInput>();
        private List<IPWFormulaInput> _phi_funds_xy = new List<IPWFormulaInput>();

        #endregion

        #region Constructors

        /// <summary>
        /// The requirement object passed to the base constructor fixes the channel layout this
        /// method expects. CreateFormulas later indexes two current and two voltage channels.
        /// </summary>
        public AC3Phase_Phase2PhaseAronMM(IPWMeasurementMethodInfo configInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
            : base(configInfo, powerWizardChannelManager, parent, new ElectricalConfigurationSetupRequirements(2, true))
        {
        }

        /// <summary>
        /// Deserialization constructor. Only base state is restored, because the formula fields are
        /// rebuilt by CreateFormulas.
        /// </summary>
        protected AC3Phase_Phase2PhaseAronMM(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        #region Implement abstract and overridden methods

        protected override void DisposeInternal(bool disposing)
        {
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// This drops the references to the channel formulas so that they are rebuilt by
        /// CreateFormulas. The fundamental lists are cleared here as well.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            // The fields are cleared here because StoreFormula fills them by reference on the next
            // CreateFormulas call.
            _voltage_12 = null;
            _voltage_32 = null;

            _current_1 = null;
            _current_2 = null;
            _current_3 = null;

            _voltage_1 = null;
            _voltage_2 = null;
            _voltage_3 = null;

            // Empty lists are used instead of null, so CreatePowerMUDataProviders takes its Count
            // == 0 exit until the phase-to-phase formulas are built again.
            _U_funds_xy = new List<IPWFormulaInput>();
            _I_funds = new List<IPWFormulaInput>();
            _P_funds_xy = new List<IPWFormulaInput>();
            _P_fund_xy = null;
            _P_fund_xy_Avg = null;
            _cos_phi_funds_xy = new List<IPWFormulaInput>();
            _phi_funds_xy = new List<IPWFormulaInput>();

            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// Written into the header comment of the generated formula block so the deployed formulas
        /// show which formula set produced them.
        /// </summary>
        private string FormulaVersionInformation => "version 2017 07 18";

        #region Methods

        protected override Control CreateConnectionDiagram()
        {
            // The connection diagram control receives this instance so it can read the method's
            // configuration.
            return new AC3Phase_Phase2NPhaseN_1MM_UserControl(this);
        }

        protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
        {
            // These are the optional formula groups a user may switch on for this method.
            // AddPhaseToPhaseFundamentalOperations checks PossibleOptionalFormulas for
            // PhaseToPhaseFundamentalValues before building anything.
            return new List<PWOptionalFormulas> {
                PWOptionalFormulas.SpaceVector,
                PWOptionalFormulas.DQ0,
                PWOptionalFormulas.HarmonicsAnalysis,
                PWOptionalFormulas.HarmonicsPowerAndRMS,
                PWOptionalFormulas.PhaseToGroundFundamentalValues,
                PWOptionalFormulas.PhaseToGroundReactivePower,
                PWOptionalFormulas.PhaseToPhaseFundamentalValues,
                PWOptionalFormulas.PhaseToPhaseReactivePower,
            };
        }

        protected override void UpdateOperationPropertiesRTFDB()
        {
            // Reapplies units and colours to the stored formula inputs, first the channel and
            // derived signals, then the phase-to-phase fundamentals. Both overloads return without
            // change when ConfigSetup is not an IPWElectricalConfigSetup.
            UpdateOperationProperties(ConfigSetup as IPWElectricalConfigSetup,
                                      _voltage_12, _voltage_32,
                                      _current_1, _current_2, _current_3,
                                      _voltage_1, _voltage_2, _voltage_3);

            UpdateOperationProperties(ConfigSetup as IPWElectricalConfigSetup,
                                         _U_funds_xy, _I_funds,
                                         _P_funds_xy, _P_fund_xy, _P_fund_xy_Avg,
                                         _cos_phi_funds_xy, _phi_funds_xy);

            base.UpdateOperationPropertiesRTFDB();
        }

        /// <summary>
        /// Maps a voltage channel position to its display name: 0 gives u_12 and 1 gives u_32. Any
        /// other index raises the assertion and falls through to the base name.
        /// </summary>
        protected override string GetVoltageChannelName(int index)
        {
            switch (index)
            {
                case 0:
                    return "u_12";
                case 1:
                    return "u_32";
                default:
                    percLib32.PERC_ASSERT(true, "Unknown index in GetVoltageChannelName(): " + index, percLib32.PercSeverity.PERC_SEV_NORM);
                    break;
            }

            return base.GetVoltageChannelName(index);
        }

        /// <summary>
        /// Builds the power data providers from the phase-to-phase fundamental formulas. The
        /// averaging mode in Preferences decides which power input the providers read.
        /// </summary>
        protected override IReadOnlyList<IPWDataProvider> CreatePowerMUDataProviders(IPWFormulaInput activePower)
        {
            List<IPWDataProvider> result = new List<IPWDataProvider>();

            // When any fundamental list is empty, which is the case after CleanupRTFDBFormulas or
            // when the phase-to-phase step did not run, no providers are made and an empty list is
            // returned.
            if (_I_funds == null || _I_funds.Count == 0 ||
                _U_funds_xy == null || _U_funds_xy.Count == 0 ||
                _P_funds_xy == null || _P_funds_xy.Count == 0 ||
                _phi_funds_xy == null || _phi_funds_xy.Count == 0)
            {
                return result;
            }

            // Each formula list is converted to its data-provider form. Index i of every list
            // still refers to the same voltage/current pair.
            List<IPWDataProvider> i_funds_dp = Convert(_I_funds);
            List<IPWDataProvider> u_funds_dp = Convert(_U_funds_xy);
            List<IPWDataProvider> p_funds_dp = Convert(_P_funds_xy);
            List<IPWDataProvider> phi_funds_dp = Convert(_phi_funds_xy);

            // True-average mode reads the instantaneous fundamental power sum directly. Any mode
            // not handled by the three branches below leaves the result empty.
            if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.RmsTrueAverage)
            {
                // The relative provider receives the per-pair powers, currents, voltages and
                // angles together with the cycle frequency of the base class. The absolute
                // provider built next wraps it.
                IPWMUDataProvider powerMUData_fund_rel = new ElectricalMUDataProviderRel(_P_fund_xy as IPWDataProvider, p_funds_dp, i_funds_dp, u_funds_dp, phi_funds_dp, _cycleFreq as IPWDataProvider, this, 0);
                result.Add(powerMUData_fund_rel);

                IPWMUDataProvider powerMUData_abs = new MUDataProviderAbs(_P_fund_xy as IPWDataProvider, powerMUData_fund_rel);
                result.Add(powerMUData_abs);
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.RmsHybridAverage || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.SamplesHybridAverage)
            {
                // Hybrid modes pass the averaged power as the first input and the unaveraged sum
                // as the second. The absolute provider is also built on the averaged value.
                IPWMUDataProvider powerMUData_fund_rel = new AverageElectricalMUDataProviderRel(
                    _P_fund_xy_Avg as IPWDataProvider, _P_fund_xy as IPWDataProvider,
                    p_funds_dp, i_funds_dp, u_funds_dp, phi_funds_dp, _cycleFreq as IPWDataProvider, this, 0);
                result.Add(powerMUData_fund_rel);

                IPWMUDataProvider powerMUData_abs = new MUDataProviderAbs(_P_fund_xy_Avg as IPWDataProvider, powerMUData_fund_rel);
                result.Add(powerMUData_abs);
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.RmsMovingAverage || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.SamplesMovingAverage)
            {
                // Moving-average modes use the same averaged provider class, but pass the
                // unaveraged sum in both power positions.
                IPWMUDataProvider powerMUData_fund_rel = new AverageElectricalMUDataProviderRel(
                   _P_fund_xy as IPWDataProvider, _P_fund_xy as IPWDataProvider,
                    p_funds_dp, i_funds_dp, u_funds_dp, phi_funds_dp, _cycleFreq as IPWDataProvider, this, 0);
                result.Add(powerMUData_fund_rel);

                IPWMUDataProvider powerMUData_abs = new MUDataProviderAbs(_P_fund_xy as IPWDataProvider, powerMUData_fund_rel);
                result.Add(powerMUData_abs);
            }
            return result;
        }

        protected override void InitializeCalibrationTime()
        {
            // Two calibration-time entries are created, both starting as NaN.
            m_CTCalibrationTime = new List<double>()
            {
                double.NaN, double.NaN
            };
        }

        /// <summary>
        /// Sets units, raw-data storage and colours for the eight channel and derived signals. Null
        /// inputs are passed straight to SetOperationProperties.
        /// </summary>
        private static void UpdateOperationProperties(IPWElectricalConfigSetup? config,
                                                      IPWFormulaInput? _voltage_12, IPWFormulaInput? _voltage_32,
                                                      IPWFormulaInput? _current_1, IPWFormulaInput? _current_2, IPWFormulaInput? _current_3,
                                                      IPWFormulaInput? _voltage_1, IPWFormulaInput? _voltage_2, IPWFormulaInput? _voltage_3)
        {
            if (config == null)
            {
                return;
            }

            // u_12 takes the colour of phase 1 and u_32 the colour of phase 3 of three, matching
            // u_1 and u_3 below.
            GenericFormulaHelper.SetOperationProperties(_voltage_12, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_32, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3));

            GenericFormulaHelper.SetOperationProperties(_current_1, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(1, 3));
            GenericFormulaHelper.SetOperationProperties(_current_2, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(2, 3));
            GenericFormulaHelper.SetOperationProperties(_current_3, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(3, 3));

            GenericFormulaHelper.SetOperationProperties(_voltage_1, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_2, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_3, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3));
        }

        /// <summary>
        /// Sets units and colours for the phase-to-phase fundamentals. Colours are counted over the
        /// number of line voltages, so with two voltages the entries are coloured as phase 1 and
        /// phase 2 of two.
        /// </summary>
        private static void UpdateOperationProperties(IPWElectricalConfigSetup? config,
                                                       List<IPWFormulaInput> U_funds_xy,
                                                       List<IPWFormulaInput> I_funds,
                                                       List<IPWFormulaInput> P_funds_xy, IPWFormulaInput P_fund_xy, IPWFormulaInput P_fund_xy_Avg,
                                                       List<IPWFormulaInput> cos_phi_funds_xy,
                                                       List<IPWFormulaInput> phi_funds_xy)
        {
            if (config == null)
            {
                return;
            }

            // I_funds and phi_funds_xy are indexed with the same i as U_funds_xy, so each of them
            // must hold at least U_funds_xy.Count entries.
            for (int i = 0; i < U_funds_xy.Count; i++)
            {
                GenericFormulaHelper.SetOperationProperties(U_funds_xy[i], "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA,
                    PowerWizardColors.GetVoltageNPhase(i + 1, U_funds_xy.Count));
                GenericFormulaHelper.SetOperationProperties(I_funds[i], "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA,
                    PowerWizardColors.GetCurrentNPhase(i + 1, U_funds_xy.Count));
                GenericFormulaHelper.SetOperationProperties(phi_funds_xy[i], "degree", RAW_DATA_DEFINER.ENABLE_RAW_DATA,
                    PowerWizardColors.PHI);
            }

            GenericFormulaHelper.SetOperationProperties(P_fund_xy, "W", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetActivePowerNPhase(1, 1));
            // The averaged power reuses the unit and colour of the unaveraged sum.
            GenericFormulaHelper.CopyOperationProperties(P_fund_xy_Avg, P_fund_xy);
        }

        #endregion

        #endregion

        #region IDQ0Settings

        /// <summary>
        /// Explicit IDQ0Settings members, each forwarding get and set to the base-class property of
        /// the same name.
        /// </summary>
        bool IDQ0Settings.IsMechanicalReferenceAngle
        {
            get
            {
                return IsMechanicalReferenceAngle;
            }

            set
            {
                IsMechanicalReferenceAngle = value;
            }
        }

        IMechanicalConnectorProperties IDQ0Settings.SelectedMechanicalConnectorProperties
        {
            get
            {
                return SelectedMechanicalConnectorProperties;
            }

            set
            {
                SelectedMechanicalConnectorProperties = value;
            }
        }

        IReadOnlyList<IMechanicalConnectorProperties> IDQ0Settings.ValidMechanicalConnectors
        {
            get
            {
                return ValidMechanicalConnectors;
            }
        }

        IReadOnlyList<IPWFormulaOperation> IDQ0Settings.AllOtherAngleFormulas
        {
            get
            {
                return AllOtherAngleFormulas;
            }
        }

        IPWFormulaOperation IDQ0Settings.SelectedOtherFormula
        {
            get
            {
                return SelectedOtherFormula;
            }

            set
            {
                SelectedOtherFormula = value;
            }
        }

        bool IDQ0Settings.AlignAxis
        {
            get
            {
                return AlignAxis;
            }

            set
            {
                AlignAxis = value;
            }
        }

        bool IDQ0Settings.ComputeDQVoltages
        {
            get
            {
                return ComputeDQVoltages;
            }

            set
            {
                ComputeDQVoltages = value;
            }
        }

        bool IDQ0Settings.ComputeDQCurrents
        {
            get
            {
                return ComputeDQCurrents;
            }

            set
            {
                ComputeDQCurrents = value;
            }
        }

        bool IDQ0Settings.ComputeZeroVoltages
        {
            get
            {
                return ComputeZeroVoltages;
            }

            set
            {
                ComputeZeroVoltages = value;
            }
        }

        bool IDQ0Settings.ComputeZeroCurrents
        {
            get
            {
                return ComputeZeroCurrents;
            }

            set
            {
                ComputeZeroCurrents = value;
            }
        }

        bool IDQ0Settings.ComputeMean
        {
            get
            {
                return ComputeMean;
            }

            set
            {
                ComputeMean = value;
            }
        }

        bool IDQ0Settings.IsInvalidSetup
        {
            get { return IsInvalidSetup; }
        }

        /// <summary>
        /// The interface's InvalidSetupReason is answered by the base InvalidReferenceAngleReason.
        /// </summary>
        InvalidDQ0SetupReason IDQ0Settings.InvalidSetupReason
        {
            get { return InvalidReferenceAngleReason; }
        }

        #endregion

        #region ISpaceVectorSettings

        /// <summary>
        /// Explicit ISpaceVectorSettings members that forward to the base-class flags.
        /// </summary>
        bool ISpaceVectorSettings.CalculateCurrentAlpha
        {
            get
            {
                return CalculateCurrentAlpha;
            }

            set
            {
                CalculateCurrentAlpha = value;
            }
        }

        bool ISpaceVectorSettings.CalculateCurrentBeta
        {
            get
            {
                return CalculateCurrentBeta;
            }

            set
            {
                CalculateCurrentBeta = value;
            }
        }

        bool ISpaceVectorSettings.CalculateCurrentAngle
        {
            get
            {
                return CalculateCurrentAngle;
            }

            set
            {
                CalculateCurrentAngle = value;
            }
        }

        bool ISpaceVectorSettings.CalculateVoltageAngle
        {
            get
            {
                return CalculateVoltageAngle;
            }

            set
            {
                CalculateVoltageAngle = value;
            }
        }

        #endregion

        #region IES1OMeasurementMethodEditable implementation

        /// <summary>
        /// Builds and deploys every formula for this method. The output parameters report the total
        /// active-power input and the main-meter setups the power builders found. Steps depend on
        /// one another in order: aliases first, then derived signals, three-phase power, angles,
        /// fundamentals, space vector, DQ0, harmonics, harmonic power, and finally the
        /// phase-to-phase values, which reuse I_funds.
        /// </summary>
        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider,
                                                                             Dictionary<string, Dictionary<string, string>> userDefinedFormulas,
                                                                             out IPWFormulaInput activePower,
                                                                             out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            using GenericFormulaHelper formulaHelper = new GenericFormulaHelper(database.FormulaFactory);
            // The header comment and separators are written into the generated formula text before
            // any operation.
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment("BLOCK formulas AC3 n-1 " + FormulaVersionInformation + " (identical to Phase to Star plus Voltage conversion)");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Variable allocation");
            formulaHelper.AddComment("START of Variable allocation");

            // The configured channels are read by position. At least two current and two voltage
            // inputs are needed, otherwise the indexing below throws.
            IReadOnlyList<IPWFormulaInput> currents = ConfigSetup.GetChannelFormulaInputs(PWChannelType.CURRENT);
            IReadOnlyList<IPWFormulaInput> voltages_xy = ConfigSetup.GetChannelFormulaInputs(PWChannelType.VOLTAGE);

            //Currents
            IPWFormulaInput i_1 = formulaHelper.AddAlias(Identifier + ".i_1", Identifier, currents[0]);
            // The second measured current is named i_3, not i_2, because phase 2 carries no
            // current sensor in this arrangement and its current is derived below.
            IPWFormulaInput i_3 = formulaHelper.AddAlias(Identifier + ".i_3", Identifier, currents[1]);

            //Voltages
            IPWFormulaInput u_12 = formulaHelper.AddAlias(Identifier + ".u_12", Identifier, voltages_xy[0]);
            // The second measured voltage is u_32, phase 3 against phase 2, so phase 2 is the
            // common reference of both voltage channels.
            IPWFormulaInput u_32 = formulaHelper.AddAlias(Identifier + ".u_32", Identifier, voltages_xy[1]);

            formulaHelper.AddComment("END of Variable allocation");
            formulaHelper.AddRegionEnd("Variable allocation");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            // Cycle
            IReadOnlyList<IPWFormulaOperation>? cycle_operations = null;
            // With a null cycleProvider the cycle outputs stay null and the later builders receive
            // a null cycleMaster. Cycle detection runs on i_1.
            IPWFormulaInput? cycleReference = null;
            IPWFormulaInput? cycleFreq = null;
            IPWFormulaInput? cycleMaster = cycleProvider?.GenerateFormulas(database, i_1, out cycle_operations, out cycleReference, out cycleFreq);
            formulaHelper.AddOperations(cycle_operations);

            formulaHelper.AddRegionStart("Voltage transformation conversion n-1 to n");
            formulaHelper.AddComment("START of computing the three phase voltages from the two voltages measured");

            // The phase voltages are computed as u_1 = u_12 - S/3, u_2 = -(u_12 + u_32)/3 and u_3
            // = u_32 - S/3, where S = u_12 + u_32. Example: u_12 = 300 and u_32 = 0 give S/3 =
            // 100, u_1 = 200, u_2 = -100, u_3 = -100. Then u_1 - u_2 = 300 and u_3 - u_2 = 0
            // reproduce the inputs, and the three values sum to zero.
            IPWFormulaInput voltageSum = formulaHelper.CreateSum(new IPWFormulaInput[] { u_12, u_32 }); // Sum of all phase to phases
            IPWFormulaInput voltageSumAverage = formulaHelper.CreateDivide(voltageSum, 3);

            IPWFormulaInput u_1 = formulaHelper.AddSubtract(Identifier + ".u_1", Identifier, u_12, voltageSumAverage);

            // u_2 is built as (-u_12 - u_32) / 3, which equals -S/3. The names neg_u_12 and
            // neg_u_12_minus_u_32 hold the intermediate terms.
            IPWFormulaInput neg_u_12 = formulaHelper.CreateMultiplication(-1, u_12);
            IPWFormulaInput neg_u_12_minus_u_32 = formulaHelper.CreateSubtract(neg_u_12, u_32);
            IPWFormulaInput u_2 = formulaHelper.AddDivide(Identifier + ".u_2", Identifier, neg_u_12_minus_u_32, 3);

            IPWFormulaInput u_3 = formulaHelper.AddSubtract(Identifier + ".u_3", Identifier, u_32, voltageSumAverage);
            formulaHelper.AddComment("END of computing the three phase voltages from the two voltages measured");

            formulaHelper.AddComment("START of computing the missing current from the two currents measured");
            // With no neutral the three line currents sum to zero, so i_2 = -i_1 - i_3. Example:
            // i_1 = 5 and i_3 = -2 give i_2 = -3.
            IPWFormulaInput neg_i_1 = formulaHelper.CreateMultiplication(-1, i_1);
            IPWFormulaInput i_2 = formulaHelper.AddSubtract(Identifier + ".i_2", Identifier, neg_i_1, i_3);
            formulaHelper.AddComment("END of computing the missing current from the two currents measured");
            formulaHelper.AddRegionEnd("Voltage conversion n-1 to n");

            // This list is filled by the power and angle builders and returned through
            // possibleMainMeterConfigSetupInfos after deployment.
            List<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfosLocal = new List<IPWMainMeterConfigSetupInfo>();

            //Power
            activePower = AddTreePhasePowerCalculations(formulaHelper, cycleMaster,
                                                     i_1, u_1,
                                                     i_2, u_2,
                                                     i_3, u_3,
                                                     cycleFreq, possibleMainMeterConfigSetupInfosLocal, out List<IPWFormulaInput> P_fund, out List<IPWFormulaInput> P_total, out List<IPWFormulaInput> Q_fund_to_neutral);

            //Extra ThreePhasePowerCalculations
            AddThreePhasePhiCosPhiOperations(formulaHelper, cycleMaster,
                                                 i_1, u_1,
                                                 i_2, u_2,
                                                 i_3, u_3,
                                                 possibleMainMeterConfigSetupInfosLocal, out List<IPWFormulaInput> phi_cosPhi_fund_to_neutral);

            //Fundamentals
            AddThreePhaseFundamentalRMSOperations(formulaHelper, cycleMaster,
                                                      i_1, u_1,
                                                      i_2, u_2,
                                                      i_3, u_3, out List<IPWFormulaInput> I_funds, out List<IPWFormulaInput> U_funds);

            //Space vector
            AddThreePhaseSpaceVectorTransformationOperations(formulaHelper, i_1, i_2, i_3, u_1, u_2, u_3);

            //DQ0
            AddThreePhaseDQ0TransformationOperations(formulaHelper, i_1, i_2, i_3, u_1, u_2, u_3, cycleMaster);

            //Harmonics
            List<IPWFormulaInput> currentsToUseHarmonic = new List<IPWFormulaInput>() { i_1, i_2, i_3 };
            List<IPWFormulaInput> voltagesToUseyHarmonic = new List<IPWFormulaInput>() { u_1, u_2, u_3 };

            // Harmonics are switched off per phase by replacing the entry with null. The loops run
            // over the two measured channels only. The second current channel is i_3 at index 2,
            // so the derived i_2 is always kept; for voltages the derived index 2 (u_3) is kept.
            for (int i = 0; i < currents.Count; i++)
            {
                // A measured channel missing from SelectedHarmonicsFormulas has its harmonic
                // analysis switched off by setting its list entry to null.
                if (!SelectedHarmonicsFormulas.Contains(currents[i]))
                {
                    currentsToUseHarmonic[i == 1 ? 2 : i] = null;
                }
            }

            // Voltage channels map straight to indices 0 and 1, so u_1 and u_2 can be switched off
            // while u_3 stays in the list.
            for (int i = 0; i < voltages_xy.Count; i++)
            {
                if (!SelectedHarmonicsFormulas.Contains(voltages_xy[i]))
                {
                    voltagesToUseyHarmonic[i] = null;
                }
            }

            AddNPhaseHarmonicAnalysisOperations(formulaHelper, cycleMaster, currentsToUseHarmonic, voltagesToUseyHarmonic, HarmonicsRatedFundamentalFrequency);

            //Power and RMS
            AddHarmonicPowerAndRMSOperations(formulaHelper, 3, P_fund, P_total, I_funds, U_funds, phi_cosPhi_fund_to_neutral, Q_fund_to_neutral);

            //LL Powers
            AddPhaseToPhaseFundamentalOperations(formulaHelper, cycleMaster,
                                                    new List<IPWFormulaInput>() { i_1, i_3 },
                                                    new List<IPWFormulaInput>() { u_12, u_32 },
                                                    I_funds.Count > 2 ? new List<IPWFormulaInput>() { I_funds[0], I_funds[2] } : null);

            //Formulas not dependant on cycle
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

            // The formula inputs are kept in the fields so that UpdateOperationPropertiesRTFDB and
            // CreatePowerMUDataProviders can use them after this call.
            StoreFormula(ref _voltage_12, u_12, formulaHelper);
            StoreFormula(ref _voltage_32, u_32, formulaHelper);

            StoreFormula(ref _current_1, i_1, formulaHelper);
            StoreFormula(ref _current_2, i_2, formulaHelper);
            StoreFormula(ref _current_3, i_3, formulaHelper);

            StoreFormula(ref _voltage_1, u_1, formulaHelper);
            StoreFormula(ref _voltage_2, u_2, formulaHelper);
            StoreFormula(ref _voltage_3, u_3, formulaHelper);

            StoreFormula(ref _cycleFreq, cycleFreq, formulaHelper);

            UpdateOperationProperties(ConfigSetup as IPWElectricalConfigSetup,
                                       _voltage_12, _voltage_32,
                                       _current_1, _current_2, _current_3,
                                       _voltage_1, _voltage_2, _voltage_3);

            // Signal types tell measured RMS channels apart from the calculated current and the
            // derived star voltages.
            i_1.SignalType = PWSignalType.CURRENT_RMS;
            i_3.SignalType = PWSignalType.CURRENT_RMS;

            u_12.SignalType = PWSignalType.VOLTAGE_RMS;
            u_32.SignalType = PWSignalType.VOLTAGE_RMS;

            i_2.SignalType = PWSignalType.CURRENT_CALCULATED;

            u_1.SignalType = PWSignalType.VOLTAGE_Y_RMS;
            u_2.SignalType = PWSignalType.VOLTAGE_Y_RMS;
            u_3.SignalType = PWSignalType.VOLTAGE_Y_RMS;

            // The operations are deployed under this method's Identifier together with any
            // user-defined formulas. A copy of the operation list is returned.
            database.DeployRegion(Identifier, formulaHelper.Operations, userDefinedFormulas);
            possibleMainMeterConfigSetupInfos = possibleMainMeterConfigSetupInfosLocal;
            return new List<IPWFormulaOperation>(formulaHelper.Operations);
        }

        #endregion

        #region Computed formulas

        /// <summary>
        /// Adds the phase-to-phase fundamental voltage, angle and power formulas, pairing
        /// voltages_xy[i] with currents[i]. For Aron this sum equals the three-phase active power:
        /// u_12*i_1 + u_32*i_3 = u_1*i_1 + u_3*i_3 - u_2*(i_1 + i_3) = u_1*i_1 + u_2*i_2 + u_3*i_3.
        /// When currents_fund is null or empty, the fundamental currents are built here as well.
        /// </summary>
        protected void AddPhaseToPhaseFundamentalOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster,
                                                                  IReadOnlyList<IPWFormulaInput> currents, IReadOnlyList<IPWFormulaInput> voltages_xy,
                                                                  List<IPWFormulaInput> currents_fund)
        {
            if (formulaHelper == null)
            {
                return;
            }

            // The optional-formula checks below run through the IPWMeasurementMethod view of this
            // instance.
            IPWMeasurementMethod? ec = this;

            if (ec == null)
            {
                return;
            }

            // The method stops when PhaseToPhaseFundamentalValues is not enabled. If
            // OptionalFormulas is null, the comparison with true is false and the build continues.
            if (!ec.OptionalFormulas?.Contains(PWOptionalFormulas.PhaseToPhaseFundamentalValues) == true)
            {
                return;
            }

            // The method stops when the group is not offered. A null PossibleOptionalFormulas also
            // lets the build continue.
            if (ec.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.PhaseToPhaseFundamentalValues) == false)
            {
                return;
            }

            // This flag records which region name was opened, so the matching name is used to
            // close it below.
            bool hasAddedFundCurrents = false;

            // CreateFormulas passes null when fewer than three three-phase fundamental currents
            // exist. In that case the current fundamentals for the given currents are built here.
            if (currents_fund == null || currents_fund.Count == 0)
            {
                hasAddedFundCurrents = true;

                formulaHelper.AddRegionStart("U, I, Phi and Power Phase to phase fundamental RMS");

                // Produce I fundamental rms signals using the cycle frequency at each meter built in so any changes in the frequency are accounted for without having to manipulate the harmonic manager data
                formulaHelper.AddComment("START of Computing the RMS current signals of the fundamentals");
                currents_fund = new List<IPWFormulaInput>();
                double minimum_fundrms_frequency = 10;
                // A minimum-frequency alias is created and stored in the base field, and the
                // fundamental RMS, phase and power formulas below all read it.
                IPWFormulaInput minimum_fundrms_frequency_alias = formulaHelper.AddAlias(Identifier + ".Min_fundrms_frequency", Identifier, minimum_fundrms_frequency);
                StoreFormula(ref _min_fundrms_frequency_alias, minimum_fundrms_frequency_alias, formulaHelper);
                for (int i = 0; i < currents.Count; i++)
                {
                    // The suffix is the text after the first underscore of the operation name. For
                    // a name i_1 it is 1, which gives I_fund_1.
                    string suffix = ((currents[i] as IPWFormulaOperation).Name.Substring((currents[i] as IPWFormulaOperation).Name.IndexOf("_") + 1));
                    IPWFormulaInput I_fund_i = formulaHelper.AddCycleFundamentalRMS(Identifier + ".I_fund_" + suffix, Identifier, currents[i], cycleMaster, _min_fundrms_frequency_alias);
                    I_fund_i.SignalType = PWSignalType.CURRENT_FUNDAMENTAL_RMS;
                    currents_fund.Add(I_fund_i);
                }

                formulaHelper.AddComment("END of Computing the RMS current signals of the fundamentals");
            }
            else
            {
                // When fundamental currents were supplied, the loops below use the existing
                // _min_fundrms_frequency_alias field unchanged.
                formulaHelper.AddRegionStart("U, Phi and Power Phase to phase fundamental RMS");
            }

            // Produce U fundamental rms signals using the cycle frequency at each meter built in so any changes in the frequency are accounted for without having to manipulate the harmonic manager data
            List<IPWFormulaInput> U_funds_xy = new List<IPWFormulaInput>();
            // These lists are filled in index order, so entry i in each list belongs to the pair
            // voltages_xy[i] and currents[i].
            List<IPWFormulaInput> phi_funds_xy = new List<IPWFormulaInput>();
            List<IPWFormulaInput> cos_phi_funds_xy = new List<IPWFormulaInput>();
            List<IPWFormulaInput> P_funds_xy = new List<IPWFormulaInput>();

            formulaHelper.AddComment("START of Computing the RMS phase to phase voltage signals of the fundamentals");
            for (int i = 0; i < voltages_xy.Count; i++)
            {
                string suffix_xy = ((voltages_xy[i] as IPWFormulaOperation).Name.Substring((voltages_xy[i] as IPWFormulaOperation).Name.IndexOf("_") + 1));
                // Each fundamental RMS is computed over the cycles of cycleMaster, so frequency
                // changes are followed per cycle.
                IPWFormulaInput U_fund_xy = formulaHelper.AddCycleFundamentalRMS(Identifier + ".U_fund_" + suffix_xy, Identifier, voltages_xy[i], cycleMaster, _min_fundrms_frequency_alias);
                U_funds_xy.Add(U_fund_xy);
            }

            formulaHelper.AddComment("END of Computing the RMS phase to phase voltage signals of the fundamentals");

            formulaHelper.AddComment("START of Computing the phase to phase phi and cos phi of the fundamentals");

            for (int i = 0; i < voltages_xy.Count; i++)
            {
                string suffix_xy = ((voltages_xy[i] as IPWFormulaOperation).Name.Substring((voltages_xy[i] as IPWFormulaOperation).Name.IndexOf("_") + 1));
                string suffix_i = ((currents[i] as IPWFormulaOperation).Name.Substring((currents[i] as IPWFormulaOperation).Name.IndexOf("_") + 1));
                // The angle name joins both suffixes, for example the fundamental phase between
                // u_12 and i_1 gets the suffix _fund_u12_i1.
                IPWFormulaInput Phi_fund_i = formulaHelper.AddCycleFundamentalPhase(Identifier + "." + SpecialCharactersAndNames.PHI + "_fund_u" + suffix_xy + "_i" + suffix_i, Identifier, voltages_xy[i], currents[i], cycleMaster, _min_fundrms_frequency_alias);
                phi_funds_xy.Add(Phi_fund_i);
            }

            for (int i = 0; i < voltages_xy.Count; i++)
            {
                string suffix_xy = ((voltages_xy[i] as IPWFormulaOperation).Name.Substring((voltages_xy[i] as IPWFormulaOperation).Name.IndexOf("_") + 1));
                string suffix_i = ((currents[i] as IPWFormulaOperation).Name.Substring((currents[i] as IPWFormulaOperation).Name.IndexOf("_") + 1));
                // The cosine is taken from the phase angle computed in the previous loop at the
                // same index.
                IPWFormulaInput cos_phi_fund_i = formulaHelper.AddCosine(Identifier + ".Cos" + SpecialCharactersAndNames.PHI + "_fund_u" + suffix_xy + "_i" + suffix_i, Identifier, phi_funds_xy[i]);
                cos_phi_funds_xy.Add(cos_phi_fund_i);
            }

            formulaHelper.AddComment("END of Computing the phase to phase phi and cos phi of the fundamentals");

            formulaHelper.AddComment("START of Computing the phase to phase power of the fundamentals");

            // Each pair's power is U_fund * I_fund * cos(phi). Example: 400 V, 10 A and phi = 30
            // degrees give 400 * 10 * 0.866 = 3464 W. currents_fund needs at least
            // voltages_xy.Count entries.
            for (int i = 0; i < voltages_xy.Count; i++)
            {
                string suffix_xy = ((voltages_xy[i] as IPWFormulaOperation).Name.Substring((voltages_xy[i] as IPWFormulaOperation).Name.IndexOf("_") + 1));
                string suffix_i = ((currents[i] as IPWFormulaOperation).Name.Substring((currents[i] as IPWFormulaOperation).Name.IndexOf("_") + 1));
                IPWFormulaInput P_fund_i = formulaHelper.AddMultiplication(Identifier + ".P_fund_u" + suffix_xy + "_i" + suffix_i, Identifier, U_funds_xy[i], currents_fund[i], cos_phi_funds_xy[i]);
                P_funds_xy.Add(P_fund_i);
            }
            // The per-pair powers are summed into P_fund, the fundamental total that
            // CreatePowerMUDataProviders reads.
            IPWFormulaInput P_fund_xy = formulaHelper.AddSum(Identifier + ".P_fund", Identifier, P_funds_xy.ToArray());
            // The average is taken over the diagram's averaging time or sample count. When Diagram
            // is null, null is passed for both.
            IPWFormulaInput P_fund_xy_Avg = formulaHelper.AddAverageMean(P_fund_xy, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
            formulaHelper.AddComment("END of Computing the phase to phase power of the fundamentals");

            // The region is closed under the same name it was opened with.
            if (hasAddedFundCurrents)
            {
                formulaHelper.AddRegionEnd("U, I, Phi and Power Phase to phase fundamental RMS");
            }
            else
            {
                formulaHelper.AddRegionEnd("U, Phi and Power Phase to phase fundamental RMS");
            }

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            // The results are stored in the fields. I_funds receives either the passed-in list or
            // the one built above.
            StoreFormula(ref _U_funds_xy, U_funds_xy, formulaHelper);
            StoreFormula(ref _I_funds, currents_fund, formulaHelper);
            StoreFormula(ref _phi_funds_xy, phi_funds_xy, formulaHelper);
            StoreFormula(ref _cos_phi_funds_xy, cos_phi_funds_xy, formulaHelper);
            StoreFormula(ref _P_funds_xy, P_funds_xy, formulaHelper);
            StoreFormula(ref _P_fund_xy, P_fund_xy, formulaHelper);
            StoreFormula(ref _P_fund_xy_Avg, P_fund_xy_Avg, formulaHelper);

            // Units and colours are set right away, so the new formulas carry them before any
            // later UpdateOperationPropertiesRTFDB call.
            UpdateOperationProperties(ConfigSetup as IPWElectricalConfigSetup,
                                      _U_funds_xy, _I_funds,
                                      _P_funds_xy, _P_fund_xy, _P_fund_xy_Avg,
                                      _cos_phi_funds_xy, _phi_funds_xy);
        }

        #endregion
    }
}
