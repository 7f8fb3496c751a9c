using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Shared;
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    class AC3Phase_Phase2GroundMM : ElectricalMeasurementMethod, IDQ0Settings, ISpaceVectorSettings
    {
        /// <summary>
        /// This mesaurement Methods is an AC 3 Phase to ground measurement method.
        /// Channel types: Three current and three voltage channels. 
        /// </summary>
        #region Members
        
        /// <summary>
        /// The phase wire 1 current power wizard formula.
        /// </summary>
        private IPWFormulaInput _current_1;

        /// <summary>
        /// The phase wire 2 current power wizard formula.
        /// </summary>
        private IPWFormulaInput _current_2;

        /// <summary>
        /// The phase wire 3 current power wizard formula.
        /// </summary>
        private IPWFormulaInput _current_3;

        /// <summary>
        /// The phase wire 1 ground voltage power wizard formula.
        /// </summary>
        private IPWFormulaInput _voltage_1G;

        /// <summary>
        /// The phase wire 2 ground voltage power wizard formula.
        /// </summary>
        private IPWFormulaInput _voltage_2G;

        /// <summary>
        /// The phase wire 3 ground voltage power wizard formula.
        /// </summary>
        private IPWFormulaInput _voltage_3G;

        /// <summary>
        /// The Phase U_0 voltage power wizard formula.
        /// </summary>
        private IPWFormulaInput _voltage_1;

        /// <summary>
        /// The Phase V_0 voltage power wizard formula.
        /// </summary>
        private IPWFormulaInput _voltage_2;

        /// <summary>
        /// The Phase W_0 voltage power wizard formula.
        /// </summary>
        private IPWFormulaInput _voltage_3;

        /// <summary>
        /// The active power of the fundamental RMS.
        /// </summary>
        private IPWFormulaInput _P_fund_G;

        /// <summary>
        /// The active power of the fundamental RMS Avg computed by dscfunc_avg.
        /// </summary>
        private IPWFormulaInput _P_fund_G_Avg;

        /// <summary>
        /// List of Three phase input fundamental RMS to ground .
        /// </summary>
        private List<IPWFormulaInput> _U_funds_G = new List<IPWFormulaInput>();

        /// <summary>
        /// List of Three phase input calculated phase to fundamental powers to ground.
        /// </summary>
        private List<IPWFormulaInput> _P_funds_G = new List<IPWFormulaInput>();

        /// <summary>
        /// List of Three phase input calculated cos of phase to fundamental phase shifts to ground.
        /// </summary>
        private List<IPWFormulaInput> _cos_phi_funds_G = new List<IPWFormulaInput>();

        /// <summary>
        /// List of Three phase input calculated phase to fundamental phase shifts to ground.
        /// </summary>
        private List<IPWFormulaInput> _phi_funds_G = new List<IPWFormulaInput>();
        #endregion

        #region Constructors

        public AC3Phase_Phase2GroundMM(IPWMeasurementMethodInfo configInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
          : base(configInfo, powerWizardChannelManager, parent, new ConfigSetups.ElectricalConfigurationSetupRequirements(3, true))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AC3Phase_Phase2GroundMM"/> class.
        /// </summary>
        /// <param name="info">The SerializationInfo to use for deserialization.</param>
        /// <param name="context">The StreamingContext to use for deserialization.</param>
        protected AC3Phase_Phase2GroundMM(SerializationInfo info, StreamingContext context)
          : base(info, context) { }

        #endregion

        #region public & internal Functions
        internal override void CleanupRTFDBFormulas()
        {
            // This releases the formulas stored by this class, the ground fundamental lists and
            // the power fields included.
            _current_1 = null;
            _current_2 = null;
            _current_3 = null;
            _voltage_1G = null;
            _voltage_2G = null;
            _voltage_3G = null;
            _voltage_1 = null;
            _voltage_2 = null;
            _voltage_3 = null;
            _P_fund_G = null;
            _P_fund_G_Avg = null;
            _U_funds_G = new List<IPWFormulaInput>();
            _P_funds_G = new List<IPWFormulaInput>();
            _cos_phi_funds_G = new List<IPWFormulaInput>();
            _phi_funds_G = new List<IPWFormulaInput>();

            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// Gets the version information of this formula .n file. 
        /// Do not forget to update it as soon as something changed in the formula.
        /// </summary>
        /// <value>
        /// The formula version information.
        /// </value>
        private string FormulaVersionInformation
        {
            // This text goes into the comment header of the generated formula block. It should be
            // updated whenever the formulas change.
            get { return "version 2017 07 18"; }
        }

        /// <summary>
        /// Creates the Connection control.
        /// </summary>
        /// <returns>The connection control</returns>
        protected override Control CreateConnectionDiagram()
        {
            return new ConnectionDiagram.AC3Phase_Phase2GroundMM_UserControl(this);
        }

        /// <summary>
        /// Gets the possible optional formulas of the measurement method.
        /// </summary>
        /// <returns>A read only list of  possible optional formulas</returns>
        protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
        {
            List<PWOptionalFormulas> result = new List<PWOptionalFormulas>();
            result.Add(PWOptionalFormulas.FundamentalRMS);
            result.Add(PWOptionalFormulas.DQ0Transform);
            result.Add(PWOptionalFormulas.HarmonicAnalysis);
            result.Add(PWOptionalFormulas.SpaceVectorTransform);
            result.Add(PWOptionalFormulas.HighFrequencyPowerRMS);
            result.Add(PWOptionalFormulas.DCComponent);
            result.Add(PWOptionalFormulas.GroundFundamental);
            result.Add(PWOptionalFormulas.PostProcessingRMSMinimums);
            return result;
        }

        protected override void UpdateOperationPropertiesRTFDB()
        {
            AC3Phase_Phase2GroundMM.UpdateOperationProperties(ConfigSetup as IPWElectricalConfigSetup, _current_1, _current_2, _current_3,
                _voltage_1G, _voltage_2G, _voltage_3G, _voltage_1, _voltage_2, _voltage_3);

            AC3Phase_Phase2GroundMM.UpdateOperationPropertiesFundamental(ConfigSetup as IPWElectricalConfigSetup,
               _U_funds_G, _phi_funds_G, _P_fund_G, _P_fund_G_Avg);

            base.UpdateOperationPropertiesRTFDB();
        }

        // This method defines the Specific Name of each Voltage in the graph
        protected override string GetVoltageChannelName(int index)
        {
            // The index is zero-based, so index 0 gives the name u_1G.
            return string.Format("u_{0}G", index + 1);
        }
        protected override IReadOnlyList<IPWDataProvider> CreatePowerMUDataProviders(IPWFormulaInput activePower)
        {
            var result = new List<IPWDataProvider>();
            // All four per-phase fundamental lists must be filled. Otherwise no power providers
            // are made and an empty list is returned.
            if (_currents_fund == null || _currents_fund.Count == 0
                || _U_funds_G == null || _U_funds_G.Count == 0 || _P_funds_G == null || _P_funds_G.Count == 0 || _phi_funds_G == null || _phi_funds_G.Count == 0)
                return result;
            List<IPWDataProvider> currents = Convert(_currents_fund);
            List<IPWDataProvider> voltages = Convert(_U_funds_G);
            List<IPWDataProvider> activePowers = Convert(_P_funds_G);
            List<IPWDataProvider> phis = Convert(_phi_funds_G);
            // The averaging mode chooses which signal the user sees. Absolute mode uses the
            // instantaneous total. The cycle-synchronised and fixed-time absolute modes use the
            // averaged total. The running and relative modes pass the instantaneous total as both
            // the averaged and the raw input. Any other mode returns an empty list.
            if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AbsoluteAveragers)
            {
                IPWMUDataProvider power = new DataHandling.ElectricalMUDataProviderRel(_P_fund_G as IPWDataProvider, activePowers, currents, voltages, phis, _cycleFreq as IPWDataProvider, this, 0);
                result.Add(power);
                IPWMUDataProvider activePowerMU = new DataHandling.MUDataProviderAbs(_P_fund_G as IPWDataProvider, power);
                result.Add(activePowerMU);
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AverageSynchronizedToCyclesUsingAbsoluteAveragers || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.FixedTimeAverageUsingAbsoluteAveragers)
            {
                IPWMUDataProvider power1 = new DataHandling.AverageElectricalMUDataProviderRel(_P_fund_G_Avg as IPWDataProvider, _P_fund_G as IPWDataProvider, activePowers, currents, voltages, phis, _cycleFreq as IPWDataProvider, this, 0);
                result.Add(power1);
                IPWMUDataProvider activePowerMU1 = new DataHandling.MUDataProviderAbs(_P_fund_G_Avg as IPWDataProvider, power1);
                result.Add(activePowerMU1);
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.FixedTimeAverageUsingRunningAveragers || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.RelativeAveragers)
            {
                IPWMUDataProvider power2 = new DataHandling.AverageElectricalMUDataProviderRel(_P_fund_G as IPWDataProvider, _P_fund_G as IPWDataProvider, activePowers, currents, voltages, phis, _cycleFreq as IPWDataProvider, this, 0);
                result.Add(power2);
                IPWMUDataProvider activePowerMU2 = new DataHandling.MUDataProviderAbs(_P_fund_G as IPWDataProvider, power2);
                result.Add(activePowerMU2);
            }
            return result;
        }
        protected override void InitializeCalibrationTime()
        {
            // Calibration time starts out unknown (NaN) for each of the three current channels.
            m_CTCalibrationTime = new List<double>() { double.NaN, double.NaN, double.NaN };
        }

        #endregion
        #region Private Functions

        /// <summary>
        /// Updates the Operation properties for The display on the user control.
        /// </summary>
        /// <param name="config">The IPW Electrical config setup.</param>
        /// <param name="current_1">The current_1.</param>
        /// <param name="current_2">The current_2.</param>
        /// <param name="current_3">The current_3.</param>
        /// <param name="voltage_1G">The voltage_1 G.</param>
        /// <param name="voltage_2G">The voltage_2 G.</param>
        /// <param name="voltage_3G">The voltage_3 G.</param>
        /// <param name="voltage_1"> The phase voltage.</param>
        /// <param name="voltage_2">The phase_2 voltage.</param>
        /// <param name="voltage_3">The phase_3 voltage.</param>
        private static void UpdateOperationProperties(IPWElectricalConfigSetup config, IPWFormulaInput current_1, IPWFormulaInput current_2, IPWFormulaInput current_3, IPWFormulaInput voltage_1G, IPWFormulaInput voltage_2G, IPWFormulaInput voltage_3G, IPWFormulaInput voltage_1, IPWFormulaInput voltage_2, IPWFormulaInput voltage_3)
        {
            // Without an electrical config setup, no display properties are applied.
            if (config == null)
                return;

            GenericFormulaHelper.SetOperationProperties(current_1, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(1, 3));
            GenericFormulaHelper.SetOperationProperties(current_2, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(2, 3));
            GenericFormulaHelper.SetOperationProperties(current_3, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(3, 3));
            GenericFormulaHelper.SetOperationProperties(voltage_1G, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3));
            GenericFormulaHelper.SetOperationProperties(voltage_2G, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3));
            GenericFormulaHelper.SetOperationProperties(voltage_3G, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3));
            GenericFormulaHelper.SetOperationProperties(voltage_1, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3));
            GenericFormulaHelper.SetOperationProperties(voltage_2, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3));
            GenericFormulaHelper.SetOperationProperties(voltage_3, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3));
        }


        /// <summary>
        /// Updates the Operation properties for the fundamentals for the display on the user control.
        /// </summary>
        /// <param name="config">The IPW Electrical config setup.</param>
        /// <param name="U_funds_G">The fundamental to ground voltages.</param>
        /// <param name="phi_funds_G">The fundamental to ground phases.</param>
        /// <param name="P_fund_G">The fundamental to ground active power.</param>
        /// <param name="P_fund_G_Avg">The fundamental to ground avg active power.</param>
        private static void UpdateOperationPropertiesFundamental(IPWElectricalConfigSetup config, List<IPWFormulaInput> U_funds_G, List<IPWFormulaInput> phi_funds_G, IPWFormulaInput P_fund_G, IPWFormulaInput P_fund_G_Avg)
        {
            if (config == null)
                return;
            // phi_funds_G is indexed along with U_funds_G, so the two lists must be the same
            // length.
            for (int i = 0; i < U_funds_G.Count; i++)
            {
                GenericFormulaHelper.SetOperationProperties(U_funds_G[i], "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(i + 1, 3));
                GenericFormulaHelper.SetOperationProperties(phi_funds_G[i], "degree", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.PHI);
            }
            // The total power is given the phase 3 voltage colour. The averaged power then copies
            // all of its display properties.
            GenericFormulaHelper.SetOperationProperties(P_fund_G, "W", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3));
            //power Avg
            GenericFormulaHelper.CopyOperationProperties(P_fund_G_Avg, P_fund_G);
        }
        #endregion
        bool IDQ0Settings.IsMechanicalReferenceAngle
        {
            get { return this.IsMechanicalReferenceAngle; }
            set { this.IsMechanicalReferenceAngle = value; }
        }

        IMechanicalConnectorProperties IDQ0Settings.SelectedMechanicalConnectorProperties
        {
            get { return this.SelectedMechanicalConnectorProperties; }
            set { this.SelectedMechanicalConnectorProperties = value; }
        }

        IReadOnlyList<IMechanicalConnectorProperties> IDQ0Settings.ValidMechanicalConnectors
        {
            get { return this.ValidMechanicalConnectors; }
        }

        IReadOnlyList<IPWFormulaOperation> IDQ0Settings.AllOtherAngleFormulas
        {
            get { return this.AllOtherAngleFormulas; }
        }

        IPWFormulaOperation IDQ0Settings.SelectedOtherFormula
        {
            get { return this.SelectedOtherFormula; }
            set { this.SelectedOtherFormula = value; }
        }

        bool IDQ0Settings.AlignAxis
        {
            get { return this.AlignAxis; }
            set { this.AlignAxis = value; }
        }

        bool IDQ0Settings.ComputeDQVoltages
        {
            get { return this.ComputeDQVoltages; }
            set { this.ComputeDQVoltages = value; }
        }

        bool IDQ0Settings.ComputeDQCurrents
        {
            get { return this.ComputeDQCurrents; }
            set { this.ComputeDQCurrents = value; }
        }

        bool IDQ0Settings.ComputeZeroVoltages
        {
            get { return this.ComputeZeroVoltages; }
            set { this.ComputeZeroVoltages = value; }
        }

        bool IDQ0Settings.ComputeZeroCurrents
        {
            get { return this.ComputeZeroCurrents; }
            set { this.ComputeZeroCurrents = value; }
        }

        bool IDQ0Settings.ComputeMean
        {
            get { return this.ComputeMean; }
            set { this.ComputeMean = value; }
        }

        bool IDQ0Settings.IsInvalidSetup
        {
            get { return this.IsInvalidSetup; }
        }

        InvalidDQ0SetupReason IDQ0Settings.InvalidSetupReason
        {
            get { return this.InvalidReferenceAngleReason; }
        }

        bool ISpaceVectorSettings.CalculateCurrentAlpha
        {
            get { return this.CalculateCurrentAlpha; }
            set { this.CalculateCurrentAlpha = value; }
        }

        bool ISpaceVectorSettings.CalculateCurrentBeta
        {
            get { return this.CalculateCurrentBeta; }
            set { this.CalculateCurrentBeta = value; }
        }

        bool ISpaceVectorSettings.CalculateCurrentAngle
        {
            get { return this.CalculateCurrentAngle; }
            set { this.CalculateCurrentAngle = value; }
        }

        bool ISpaceVectorSettings.CalculateVoltageAngle
        {
            get { return this.CalculateVoltageAngle; }
            set { this.CalculateVoltageAngle = value; }
        }

        /// <summary>
        /// Creates the FORMULAS for my measurement method
        /// </summary>
        /// <param name="database">The database from which calculations shoudl be created.</param>
        /// <param name="cycleProvider">The cycle provider used to determine the cycles.</param>
        /// <param name="userDefinedFormulas">The user defined formulas.</param>
        /// <param name="activePower">The resulting active power.</param>
        /// <param name="possibleMainMeterConfigSetupInfos">The possible main meter config setup infos.</param>
        /// <returns>A list of formula operations for my measurement method.</returns>
        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, Dictionary<string, Dictionary<string,string>> userDefinedFormulas,
            out IPWFormulaInput activePower,
            out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            using (GenericFormulaHelper formulaHelper = new GenericFormulaHelper(database.FormulaFactory))
            {
                //create FORMULAS or OPERATIONS as we called it before.
                //Comments to help understand the formulas, always enclose them in put them in the following lines
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                formulaHelper.AddComment("BLOCK formulas AC3 PG " + FormulaVersionInformation);
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                //Define abbreviations for the inputs (otherwise formulas read badly). The abbreviations are called Alias.
                //Only input variables (derived from DataProvider) can get an alias, operations cannot.
                formulaHelper.AddRegionStart("Variable allocation");
                formulaHelper.AddComment("START of Variable allocation");

                //calculate the ground relative voltages from ground voltages.
                IReadOnlyList<IPWFormulaInput> inputs_current = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Current);
                IReadOnlyList<IPWFormulaInput> inputs_voltage = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Voltage);
                // Indexes 0 to 2 assume the config setup provides at least three current channels
                // and three voltage channels. The constructor requests three phases, and fewer
                // channels would throw here.
                var current_1 = formulaHelper.AddAlias(this.Identifier + ".i_1", this.Identifier, inputs_current[0]);
                var current_2 = formulaHelper.AddAlias(this.Identifier + ".i_2", this.Identifier, inputs_current[1]);
                var current_3 = formulaHelper.AddAlias(this.Identifier + ".i_3", this.Identifier, inputs_current[2]);
                var voltage_1G = formulaHelper.AddAlias(this.Identifier + ".u_1G", this.Identifier, inputs_voltage[0]);
                var voltage_2G = formulaHelper.AddAlias(this.Identifier + ".u_2G", this.Identifier, inputs_voltage[1]);
                var voltage_3G = formulaHelper.AddAlias(this.Identifier + ".u_3G", this.Identifier, inputs_voltage[2]);
                formulaHelper.AddComment("END of Variable allocation");
                formulaHelper.AddRegionEnd("Variable allocation");

                //Add cycle provider which determines the cycle
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
                IReadOnlyList<IPWFormulaOperation> calc = null;
                IPWFormulaInput cycleMaster = null;
                IPWFormulaInput masterInterrupted = null;
                IPWFormulaInput cycleFrequency = null;
                // Phase current 1 is the signal the cycle detection works on. Without a cycle
                // provider, cycleMaster, calc and cycleFrequency all stay null. AddOperations then
                // receives a null list, and every later cycle-based formula receives a null cycle
                // master.
                cycleMaster = cycleProvider != null ? cycleProvider.GenerateFormulas(database, current_1, out calc, out masterInterrupted, out cycleFrequency) : null;
                formulaHelper.AddOperations(calc);


                formulaHelper.AddRegionStart("Voltage transformation Phase - Ground to Phase - Star");
                formulaHelper.AddComment("START of Voltage transformation  Phase - Ground to Phase - Star");
                var voltage_GTWO = formulaHelper.CreateMultiplication(2, voltage_1G);
                // Star voltage from the three ground-referred voltages: u_1 = (2*u_1G - u_2G -
                // u_3G) / 3. The shared ground offset cancels out, because it appears twice with a
                // plus sign and twice with a minus sign. Example: with u_1G = 330, u_2G = 30 and
                // u_3G = 30 the result is (660 - 60) / 3 = 200. Adding 100 to all three inputs
                // gives (860 - 260) / 3 = 200 again.
                var voltage_denumerator = formulaHelper.CreateSubtract(voltage_GTWO, voltage_2G, voltage_3G);
                var voltage_1 = formulaHelper.AddDivide(Identifier + ".u_1", Identifier, voltage_denumerator, 3);

                var voltage_GTWO_p2 = formulaHelper.CreateMultiplication(2, voltage_2G);
                // This is the same rule rotated to phase 2: u_2 = (2*u_2G - u_3G - u_1G) / 3. The
                // three star voltages therefore always sum to zero, so any zero-sequence content
                // in the ground voltages is removed here.
                var voltage_denumerator_p2 = formulaHelper.CreateSubtract(voltage_GTWO_p2, voltage_3G, voltage_1G);
                var voltage_2 = formulaHelper.AddDivide(Identifier + ".u_2", Identifier, voltage_denumerator_p2, 3);

                var voltage_GTWO_p3 = formulaHelper.CreateMultiplication(2, voltage_3G);
                // Phase 3 uses the same rule: u_3 = (2*u_3G - u_1G - u_2G) / 3. Everything after
                // this block uses these star voltages, except the ground fundamental block, which
                // reads the raw ground voltages.
                var voltage_denumerator_p3 = formulaHelper.CreateSubtract(voltage_GTWO_p3, voltage_1G, voltage_2G);
                var voltage_3 = formulaHelper.AddDivide(Identifier + ".u_3", Identifier, voltage_denumerator_p3, 3);
                formulaHelper.AddComment("END of Voltage transformation  Phase - Ground to Phase - Star");
                formulaHelper.AddRegionEnd("Voltage transformation Phase - Ground to Phase - Star");

                //Calculate average active power(AD-Converter), RMS active power(Sampling derived), fundamental RMS active power(FFT derived), harmonics violation ratios.
                List<IPWMainMeterConfigSetupInfo> tmp_possibleMainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();
                List<IPWFormulaInput> powers_Sampling;
                List<IPWFormulaInput> powers_FFT;
                List<IPWFormulaInput> powers_ADC;
                activePower = AddTreePhasePowerCalculations(formulaHelper, cycleMaster, current_1, voltage_1, current_2, voltage_2, current_3, voltage_3, cycleFrequency,
                    in tmp_possibleMainMeterConfigSetupInfos, out powers_Sampling, out powers_FFT, out powers_ADC);

                //Calculate the cos values of the phase to fundamental shifts and the fundamental phase shifts itself
                List<IPWFormulaInput> phis;
                AddThreePhasePhiCosPhiOperations(formulaHelper, cycleMaster, current_1, voltage_1, current_2, voltage_2, current_3, voltage_3,
                   in tmp_possibleMainMeterConfigSetupInfos, out phis);

                //Calculate the fundamental RMS phase to star voltages and the fundamental active powers
                List<IPWFormulaInput> U_funds;
                List<IPWFormulaInput> P_funds;
                AddThreePhaseFundamentalRMSOperations(formulaHelper, cycleMaster, current_1, voltage_1, current_2, voltage_2, current_3, voltage_3,
                    out U_funds, out P_funds);

                AddThreePhaseSpaceVectorTransformationOperations(formulaHelper, current_1, current_2, current_3, voltage_1, voltage_2, voltage_3);
                AddThreePhaseDQ0TransformationOperations(formulaHelper, current_1, current_2, current_3, voltage_1, voltage_2, voltage_3, cycleMaster);

                List<IPWFormulaInput> inputs_currents_eff = new List<IPWFormulaInput>() { current_1, current_2, current_3 };
                List<IPWFormulaInput> inputs_voltages_rel = new List<IPWFormulaInput>() { voltage_1, voltage_2, voltage_3 };
                // A phase takes part in harmonic analysis only if its raw channel input is in
                // SelectedHarmonicsFormulas. Deselected slots are set to null rather than removed,
                // so the list index still matches the phase number. The voltage list holds star
                // voltages, but the test is made against the raw ground channels.
                for (int i = 0; i < inputs_current.Count; i++)
                    if (!SelectedHarmonicsFormulas.Contains(inputs_current[i]))
                        inputs_currents_eff[i] = null;
                for (int i = 0; i < inputs_voltage.Count; i++)
                    if (!SelectedHarmonicsFormulas.Contains(inputs_voltage[i]))
                        inputs_voltages_rel[i] = null;

                AddNPhaseHarmonicAnalysisOperations(formulaHelper, cycleMaster,
                    inputs_currents_eff, inputs_voltages_rel, HarmonicsRatedFundamentalFrequency);

                // The fundamental powers and phis passed here come from the star voltages. The
                // ground-referred fundamentals are built separately below and kept in their own
                // fields.
                AddHarmonicPowerAndRMSOperations(formulaHelper, 3, powers_Sampling,
                    powers_FFT, U_funds, P_funds, phis, powers_ADC);

                // The list passed as currents_fund is U_funds, the list of star-voltage
                // fundamentals. Inside the method its entries are multiplied as fundamental
                // currents. The raw ground channel inputs are passed as the voltages.
                AddGroundFundamentalOperations(formulaHelper, cycleMaster, 3,
                    new List<IPWFormulaInput>() { current_1, current_2, current_3 }, 
                    inputs_voltage, U_funds);

                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                //The following line stores the final points of the calculation that we have created. 
                StoreFormula(ref _current_1, current_1, formulaHelper);
                StoreFormula(ref _current_2, current_2, formulaHelper);
                StoreFormula(ref _current_3, current_3, formulaHelper);
                StoreFormula(ref _voltage_1G, voltage_1G, formulaHelper);
                StoreFormula(ref _voltage_2G, voltage_2G, formulaHelper);
                StoreFormula(ref _voltage_3G, voltage_3G, formulaHelper);
                StoreFormula(ref _voltage_1, voltage_1, formulaHelper);
                StoreFormula(ref _voltage_2, voltage_2, formulaHelper);
                StoreFormula(ref _voltage_3, voltage_3, formulaHelper);
                StoreFormula(ref _cycleFreq, cycleFrequency, formulaHelper);

                UpdateOperationProperties(ConfigSetup as IPWElectricalConfigSetup, current_1, current_2, current_3,
                    voltage_1G, voltage_2G, voltage_3G, voltage_1, voltage_2, voltage_3);

                //Set generic signal types to make automatic coloring in trend etc. possible
                current_1.SignalType = PWSignalType.Current;
                current_2.SignalType = PWSignalType.Current;
                current_3.SignalType = PWSignalType.Current;
                voltage_1G.SignalType = PWSignalType.Voltage;
                voltage_2G.SignalType = PWSignalType.Voltage;
                voltage_3G.SignalType = PWSignalType.Voltage;
                voltage_1.SignalType = PWSignalType.RelativeVoltage;
                voltage_2.SignalType = PWSignalType.RelativeVoltage;
                voltage_3.SignalType = PWSignalType.RelativeVoltage;

                // The region is deployed before the operation list is copied.
                // possibleMainMeterConfigSetupInfos is assigned only after the helper calls have
                // filled the temporary list.
                database.DeployRegion(Identifier, formulaHelper.Operations, userDefinedFormulas, false);

                possibleMainMeterConfigSetupInfos = tmp_possibleMainMeterConfigSetupInfos;
                return new List<IPWFormulaOperation>(formulaHelper.Operations);

            }
        }

        protected void AddGroundFundamentalOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, int phases,
                                             IReadOnlyList<IPWFormulaInput> currents, IReadOnlyList<IPWFormulaInput> voltages_G, List<IPWFormulaInput> currents_fund)
        {
            if (formulaHelper == null)
                return;
            else
            {
                var mm = this as IPWMeasurementMethod;
                if (mm == null)
                    return;
                // The comparisons use == false so that a null list does not cause an early return.
                // When OptionalFormulas or PossibleOptionalFormulas is null, the build goes ahead.
                if (mm.OptionalFormulas?.Contains(PWOptionalFormulas.GroundFundamental) == false)
                    return; // ground fundamental not explicitly selected
                if (mm.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.GroundFundamental) == false)
                    return; // ground fundamental not possible anyway
            }

            //calculate the fundamental RMS currents sepaeatly if the fundamental RMS is not to be calculated
            bool currentsCalculated = false;
            // Fundamental RMS currents are built here only when the caller passed no list or an
            // empty one. The region name and the closing region below depend on which path was
            // taken, so both must stay in step.
            if (currents_fund == null || currents_fund.Count == 0)
            {
                currentsCalculated = true;
                formulaHelper.AddRegionStart("U, I, Phi and Power to ground fundamental RMS");
                formulaHelper.AddComment("START of Computing the RMS current signals of the fundamentals");
                currents_fund = new List<IPWFormulaInput>();
                // This is the lowest frequency, in Hz, the fundamental RMS formulas work with. It
                // is stored as an alias so the formulas can refer to it by name.
                double mainMeterMinFrequency = 10;
                //Handle mains meter minimum frequency
                var _minfreq_alias = formulaHelper.AddAlias(this.Identifier + ".Min_fundrms_frequency", this.Identifier, mainMeterMinFrequency);
                // The stored alias field is used again in the voltage and phase loops below. On
                // the path that skips this branch, those loops use whatever value the field
                // already holds.
                StoreFormula(ref _min_fundrms_frequency_alias, _minfreq_alias, formulaHelper);
                for (int i = 0; i < currents.Count; i++)
                {
                    // The phase suffix is the text after the first underscore in the operation
                    // name, so "X.i_1" gives "1". A name with no underscore gives IndexOf = -1,
                    // and the whole name is used. A name that is not a formula operation throws a
                    // null reference.
                    string cur_phase = (currents[i] as IPWFormulaOperation).Name.Substring((currents[i] as IPWFormulaOperation).Name.IndexOf("_") + 1);
                    var current_fund = formulaHelper.AddCycleFundamentalRMS(this.Identifier + ".I_fund_" + cur_phase, this.Identifier,
                        currents[i], cycleMaster, _min_fundrms_frequency_alias);
                    current_fund.SignalType = PWSignalType.FundamentalCurrentRMS;
                    currents_fund.Add(current_fund);
                }
                formulaHelper.AddComment("END of Computing the RMS current signals of the fundamentals");
            }
            else
            {
                formulaHelper.AddRegionStart("U, Phi and Power to ground fundamental RMS");
            }
            // calculate the fundamental RMS voltages, phases and powers
            var U_funds_G = new List<IPWFormulaInput>();
            var phi_funds_G = new List<IPWFormulaInput>();
            var cos_phi_funds_G = new List<IPWFormulaInput>();
            var P_funds_ind_G = new List<IPWFormulaInput>();

            formulaHelper.AddComment("START of Computing the RMS voltage to ground signals of the fundamentals");
            // The loops run to phases, not to the list lengths. voltages_G, currents and
            // currents_fund must each have at least that many entries, or indexing throws.
            for (int i = 0; i < phases; i++)
            {
                var voltagefund = formulaHelper.AddCycleFundamentalRMS(string.Format("{0}.U_fund_{1}G", Identifier, i + 1), Identifier,
                    voltages_G[i], cycleMaster, _min_fundrms_frequency_alias);
                U_funds_G.Add(voltagefund);
            }
            formulaHelper.AddComment("End of Computing the RMS voltage to ground signals of the fundamentals");

            formulaHelper.AddComment("START of Computing the phi and cos phi of the fundamentals to ground");
            for (int i = 0; i < phases; i++)
            {
                // The phase angle is taken between each raw ground voltage and its phase current,
                // not the star voltage. The angle's name is built from the PHI character and ends
                // with G.
                var phi_fund = formulaHelper.AddCycleFundamentalPhase(string.Format("{0}.{1}_fund_{2}G", Identifier, SpecialCharactersAndNames.PHI, i + 1), Identifier,
                    voltages_G[i], currents[i], cycleMaster, _min_fundrms_frequency_alias);
                phi_funds_G.Add(phi_fund);
            }

            for (int i = 0; i < phases; i++)
            {
                var cos_phi_fund = formulaHelper.AddCosine(string.Format("{0}.Cos{1}_fund_{2}G", Identifier, SpecialCharactersAndNames.PHI, i + 1), Identifier,
                    phi_funds_G[i]);
                cos_phi_funds_G.Add(cos_phi_fund);
            }
            formulaHelper.AddComment("END of Computing the phi and cos phi of the fundamentals to ground");

            formulaHelper.AddComment("START of Computing the RMS power to ground signals of the fundamentals");
            for (int i = 0; i < phases; i++)
            {
                // The per-phase ground fundamental power is P = U_fund_G * I_fund * cos(phi). For
                // example, 230 V * 10 A * cos 0 = 2300 W.
                var P_fund_ind_G_ = formulaHelper.AddMultiplication(string.Format("{0}.P_fund_{1}G", Identifier, i + 1), Identifier,
                    U_funds_G[i], currents_fund[i], cos_phi_funds_G[i]);
                P_funds_ind_G.Add(P_fund_ind_G_);
            }
            // Total ground fundamental power is the sum over all phases. For example, three equal
            // phases of 2300 W give 6900 W.
            var P_fund_G_ = formulaHelper.AddSum(Identifier + ".P_fund", Identifier, P_funds_ind_G.ToArray());
            // The average uses the diagram's averaging time and sample count inputs. When there is
            // no diagram, both arguments are null.
            var P_fund_Avg_G_ = formulaHelper.AddAverageMean(P_fund_G_, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
            formulaHelper.AddComment("END of Computing the RMS power to ground signals of the fundamentals");

            if (currentsCalculated)
            {
                formulaHelper.AddRegionEnd("U, I, Phi and Power to ground fundamental RMS");
            }
            else
            {
                formulaHelper.AddRegionEnd("U, Phi and Power to ground fundamental RMS");
            }

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            //The following line stores the final points of the calculation that we have created. 
            StoreFormula(ref _U_funds_G, U_funds_G, formulaHelper);
            StoreFormula(ref _phi_funds_G, phi_funds_G, formulaHelper);
            StoreFormula(ref _cos_phi_funds_G, cos_phi_funds_G, formulaHelper);
            StoreFormula(ref _P_funds_G, P_funds_ind_G, formulaHelper);
            StoreFormula(ref _P_fund_G, P_fund_G_, formulaHelper);
            StoreFormula(ref _P_fund_G_Avg, P_fund_Avg_G_, formulaHelper);

            UpdateOperationPropertiesFundamental(ConfigSetup as IPWElectricalConfigSetup,
                U_funds_G, phi_funds_G, P_fund_G_, P_fund_Avg_G_);
        }

    }
}
