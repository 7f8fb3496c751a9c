/*
 * Builds and deploys the formula block for a three-phase AC measurement from three current and
 * three voltage channel inputs. CreateFormulas aliases the config setup's channel inputs under
 * this method's Identifier and derives cycle detection from the first current. It then adds power,
 * load-angle, fundamental, space-vector, DQ0 and harmonic operations, deploys them as a region in
 * the formula database and returns a copy of the operation list. The six aliases are kept in
 * fields so UpdateOperationPropertiesRTFDB can reapply units, colors and raw-data flags later, and
 * CleanupRTFDBFormulas clears them. Explicit interface members forward DQ0 and space-vector
 * settings to same-named base members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Serializable measurement method; instances are created by
    /// AC3Phase_Phase2ArtificialStarMMInfo.CreateMeasurementMethod or by the serialization
    /// constructor.
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    internal class AC3Phase_Phase2ArtificialStarMM : ElectricalMeasurementMethod, IDQ0Settings, ISpaceVectorSettings
    {
        #region members

        /// <summary>
        /// Aliases from the most recent CreateFormulas call, stored through StoreFormula; they stay
        /// null until that call and again after CleanupRTFDBFormulas.
        /// </summary>
        private IPWFormulaInput _current_1;

        private IPWFormulaInput _current_2;

        private IPWFormulaInput _current_3;

        private IPWFormulaInput _voltage_1;

        private IPWFormulaInput _voltage_2;

        private IPWFormulaInput _voltage_3;

        #endregion //  members

        #region ctors

        /// <summary>
        /// The requirements object built from 3 and true goes to the base; CreateFormulas reads
        /// channel inputs at indexes 0 to 2, so the setup must provide at least three current and
        /// three voltage inputs.
        /// </summary>
        public AC3Phase_Phase2ArtificialStarMM(IPWMeasurementMethodInfo configInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
            : base(configInfo, powerWizardChannelManager, parent, new ElectricalConfigurationSetupRequirements(3, true))
        {
        }

        /// <summary>
        ///   serialization ctor
        /// </summary>
        protected AC3Phase_Phase2ArtificialStarMM(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion //  ctors

        #region methods

        internal override void CleanupRTFDBFormulas()
        {
            // Nulling the aliases before base cleanup stops UpdateOperationPropertiesRTFDB from
            // reaching aliases of an earlier formula set.
            _current_1 = null;
            _current_2 = null;
            _current_3 = null;

            _voltage_1 = null;
            _voltage_2 = null;
            _voltage_3 = null;

            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// Appended to the header comment that CreateFormulas writes at the top of the generated
        /// block.
        /// </summary>
        private string FormulaVersionInformation => "version " + "2017 07 18";

        protected override Control CreateConnectionDiagram()
        {
            // The diagram control receives this instance, so it works on this method's live state.
            return new AC3Phase_Phase2ArtificialStarMM_UserControl(this);
        }

        protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
        {
            // Eight optional formulas are offered, in the order they are added here.
            var possibleFormula = new List<PWOptionalFormulas>();

            possibleFormula.Add(PWOptionalFormulas.ZeroBalancedMainMeter);

            possibleFormula.Add(PWOptionalFormulas.PlottableValues);

            possibleFormula.Add(PWOptionalFormulas.ReducedZeroBalancedMainMeter);

            possibleFormula.Add(PWOptionalFormulas.Harmonics);

            possibleFormula.Add(PWOptionalFormulas.NSyncSlip);

            possibleFormula.Add(PWOptionalFormulas.LoadAngles);

            possibleFormula.Add(PWOptionalFormulas.DQ0Transformation);

            possibleFormula.Add(PWOptionalFormulas.SpaceVectorTransformation);

            return possibleFormula;
        }

        public override IReadOnlyList<PWOptionalFormulas> GetDependentOptionalFormulas(PWOptionalFormulas optionalAnalysis, bool enabling)
        {
            // The cast requires the base to return a List<PWOptionalFormulas>; any other list type
            // throws InvalidCastException. Entries are appended to the base result.
            List<PWOptionalFormulas> listOfDependentOptionalFormulas = (List<PWOptionalFormulas>) base.GetDependentOptionalFormulas(optionalAnalysis, enabling);
            switch (optionalAnalysis)
            {
                // Disabling either zero-balanced main meter option also reports DQ0Transformation
                // as dependent, while enabling DQ0Transformation reports both meter options. For
                // example, enabling DQ0Transformation returns the base entries plus
                // ReducedZeroBalancedMainMeter and ZeroBalancedMainMeter. Any other option, such
                // as Harmonics, returns the base list unchanged.
                case PWOptionalFormulas.ReducedZeroBalancedMainMeter:
                    if (!enabling)
                    {
                        listOfDependentOptionalFormulas.Add(PWOptionalFormulas.DQ0Transformation);
                    }
                    break;
                case PWOptionalFormulas.ZeroBalancedMainMeter:
                    if (!enabling)
                    {
                        listOfDependentOptionalFormulas.Add(PWOptionalFormulas.DQ0Transformation);
                    }
                    break;
                case PWOptionalFormulas.DQ0Transformation:
                    if (enabling)
                    {
                        listOfDependentOptionalFormulas.Add(PWOptionalFormulas.ReducedZeroBalancedMainMeter);
                        listOfDependentOptionalFormulas.Add(PWOptionalFormulas.ZeroBalancedMainMeter);
                    }
                    break;
            }
            return listOfDependentOptionalFormulas;
        }

        protected override void UpdateOperationPropertiesRTFDB()
        {
            // Reapplies properties to the stored aliases before the base update runs; if
            // ConfigSetup is not an IPWElectricalConfigSetup, the as cast yields null and nothing
            // is changed here.
            UpdateOperationProperties((ConfigSetup as IPWElectricalConfigSetup), _current_1, _current_2, _current_3, _voltage_1, _voltage_2, _voltage_3);

            base.UpdateOperationPropertiesRTFDB();
        }

        /// <summary>
        ///   Initialize calibration time with meeasurement method.
        /// </summary>
        protected override void InitializeCalibrationTime()
        {
            // Three entries, each NaN.
            m_CTCalibrationTime = new List<double>
            {
                (double.NaN),
                (double.NaN),
                (double.NaN)
            };

        }

        /// <summary>
        /// Static so it serves both CreateFormulas, with freshly created aliases, and
        /// UpdateOperationPropertiesRTFDB, with the stored ones. A null setup returns before any
        /// property is set.
        /// </summary>
        private static void UpdateOperationProperties(IPWElectricalConfigSetup setup, IPWFormulaInput current_1, IPWFormulaInput current_2, IPWFormulaInput current_3,
                                                         IPWFormulaInput voltage_1, IPWFormulaInput voltage_2, IPWFormulaInput voltage_3)
        {
            if (setup == null)
            {
                return;
            }

            // Currents get unit A and voltages get unit V. Each takes its color from its phase
            // number out of 3, has raw data enabled and gets 1 as the last argument.
            GenericFormulaHelper.SetOperationProperties(current_1, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(1, 3), 1d);
            GenericFormulaHelper.SetOperationProperties(current_2, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(2, 3), 1d);
            GenericFormulaHelper.SetOperationProperties(current_3, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(3, 3), 1d);

            GenericFormulaHelper.SetOperationProperties(voltage_1, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3), 1d);
            GenericFormulaHelper.SetOperationProperties(voltage_2, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3), 1d);
            GenericFormulaHelper.SetOperationProperties(voltage_3, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3), 1d);
        }

        /// <summary>
        /// Each explicit interface member reads and writes the base member of the same name, so the
        /// settings UI and the formula generation share one value.
        /// </summary>
        bool ISpaceVectorSettings.CalculateCurrentAlpha
        {
            get => CalculateCurrentAlpha;
            set => CalculateCurrentAlpha = value;
        }

        bool ISpaceVectorSettings.CalculateCurrentBeta
        {
            get => CalculateCurrentBeta;
            set => CalculateCurrentBeta = value;
        }

        bool ISpaceVectorSettings.CalculateCurrentAngle
        {
            get => CalculateCurrentAngle;
            set => CalculateCurrentAngle = value;
        }

        bool ISpaceVectorSettings.CalculateVoltageAngle
        {
            get => CalculateVoltageAngle;
            set => CalculateVoltageAngle = value;
        }

        bool IDQ0Settings.IsMechanicalReferenceAngle
        {
            get => IsMechanicalReferenceAngle;
            set => IsMechanicalReferenceAngle = value;
        }

        IMechanicalConnectorProperties IDQ0Settings.SelectedMechanicalConnectorProperties
        {
            get => SelectedMechanicalConnectorProperties;
            set => SelectedMechanicalConnectorProperties = value;
        }

        /// <summary>
        /// Read-only pass-throughs; the interface exposes no setter for these lists.
        /// </summary>
        IReadOnlyList<IMechanicalConnectorProperties> IDQ0Settings.ValidMechanicalConnectors => ValidMechanicalConnectors;

        IReadOnlyList<IPWFormulaOperation> IDQ0Settings.AllOtherAngleFormulas => AllOtherAngleFormulas;

        IPWFormulaOperation IDQ0Settings.SelectedOtherFormula
        {
            get => SelectedOtherFormula;
            set => SelectedOtherFormula = value;
        }

        bool IDQ0Settings.AlignAxis
        {
            get => AlignAxis;
            set => AlignAxis = value;
        }

        bool IDQ0Settings.ComputeDQVoltages
        {
            get => ComputeDQVoltages;
            set => ComputeDQVoltages = value;

        }

        bool IDQ0Settings.ComputeDQCurrents
        {
            get => ComputeDQCurrents;
            set => ComputeDQCurrents = value;
        }

        bool IDQ0Settings.ComputeZeroVoltages
        {
            get => ComputeZeroVoltages;
            set => ComputeZeroVoltages = value;

        }

        bool IDQ0Settings.ComputeZeroCurrents
        {
            get => ComputeZeroCurrents;
            set => ComputeZeroCurrents = value;
        }
        
        bool IDQ0Settings.ComputeMean
        {
            get => ComputeMean;
            set => ComputeMean = value;
        }

        /// <summary>
        /// Read-only, as is the reason below.
        /// </summary>
        bool IDQ0Settings.IsInvalidSetup => IsInvalidSetup;

        /// <summary>
        /// The interface's InvalidSetupReason is backed by the base's InvalidReferenceAngleReason,
        /// a differently named member.
        /// </summary>
        InvalidDQ0SetupReason IDQ0Settings.InvalidSetupReason => InvalidReferenceAngleReason;

        #endregion //  methods

        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, Dictionary<string, Dictionary<string, string>> userDefinedFormulas,
            out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            // The helper is disposed at the end of this block, so the returned list is copied from
            // helper.Operations while it is still alive.
            using (var helper = new GenericFormulaHelper(database.FormulaFactory))
            {
                #region Header

                // Header comments open the generated block; the asterisk separator written after
                // the harmonic operations closes it.
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                helper.AddComment("BLOCK formulas AC3 PN " + FormulaVersionInformation);
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #endregion

                #region Create Input Variables

                helper.AddRegionStart("Variable allocation");
                helper.AddComment("START of Variable allocation");

                //Formula Data
                IReadOnlyList<IPWFormulaInput> receivedCurrentsPointInputs = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Current); //three inputs for current
                // The indexing below needs at least three entries in each list.
                IReadOnlyList<IPWFormulaInput> receivedVoltagesPointInputs = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Voltage); //three inputs for voltage

                //currents
                var current_1 = helper.AddAlias(Identifier + ".i_1", Identifier, receivedCurrentsPointInputs[0]);
                // Alias names are Identifier plus a suffix; for an Identifier of MP1 the aliases
                // are MP1.i_1 to MP1.i_3 and MP1.u_1 to MP1.u_3.
                var current_2 = helper.AddAlias(Identifier + ".i_2", Identifier, receivedCurrentsPointInputs[1]);
                var current_3 = helper.AddAlias(Identifier + ".i_3", Identifier, receivedCurrentsPointInputs[2]);
                //voltages
                var voltage_1 = helper.AddAlias(Identifier + ".u_1", Identifier, receivedVoltagesPointInputs[0]);
                var voltage_2 = helper.AddAlias(Identifier + ".u_2", Identifier, receivedVoltagesPointInputs[1]);
                var voltage_3 = helper.AddAlias(Identifier + ".u_3", Identifier, receivedVoltagesPointInputs[2]);

                helper.AddComment("END of Variable allocation");
                helper.AddRegionEnd("Variable allocation");
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #endregion

                #region  Create Formulas

                //create the cycle formula
                IReadOnlyList<IPWFormulaOperation> cycleOps = null;
                IPWFormulaInput  cycleFrequency = null;
                IPWFormulaInput frequency = null;
                // The first current drives cycle detection. With no cycleProvider, the
                // null-conditional skips the call, so cycle and the three out values keep the
                // nulls assigned above.
                IPWFormulaInput cycle = cycleProvider?.GenerateFormulas(database, current_1, out cycleOps, out frequency, out cycleFrequency);

                //create Formulas Object
                helper.AddOperations(cycleOps);

                // Filled by the power and phi calculations below and handed back through the out
                // parameter.
                var possibleMainMeterConfigSetupInfoList = new List<IPWMainMeterConfigSetupInfo>();

                List<IPWFormulaInput> realPowers;
                List<IPWFormulaInput> reactivePowers;
                List<IPWFormulaInput> apparentPowers;
                // Sets the activePower out parameter; the per-phase real, reactive and apparent
                // power lists are reused by the harmonic power step.
                activePower = AddTreePhasePowerCalculations(helper,
                                                                cycle,
                                                                current_1,
                                                                voltage_1,
                                                                current_2,
                                                                voltage_2,
                                                                current_3,
                                                                voltage_3,
                                                                cycleFrequency,
                                                                possibleMainMeterConfigSetupInfoList,
                                                                out realPowers,
                                                                out reactivePowers,
                                                                out apparentPowers);

                List<IPWFormulaInput> loadAngles;
                // Load angles feed the harmonic power step together with the fundamental results
                // computed next.
                AddThreePhasePhiCosPhiOperations(helper, cycle, current_1, voltage_1, current_2, voltage_2, current_3, voltage_3, 
                    possibleMainMeterConfigSetupInfoList,
                    out loadAngles);

                List<IPWFormulaInput> fundamentalRMSValues;
                List<IPWFormulaInput> fundamentalVectors;
                AddThreePhaseFundamentalRMSOperations(helper, cycle, current_1, voltage_1, current_2, voltage_2, current_3, voltage_3, out fundamentalRMSValues, out fundamentalVectors);

                // Space-vector and DQ0 operations take the three currents before the three
                // voltages, unlike the interleaved current and voltage order of the calls above.
                // DQ0 also takes the cycle input.
                AddThreePhaseSpaceVectorTransformationOperations(helper, current_1, current_2, current_3, voltage_1, voltage_2, voltage_3);

                AddThreePhaseDQ0TransformationOperations(helper, current_1, current_2, current_3, voltage_1, voltage_2, voltage_3, cycle);

                //create only formulas for selected harmonics in the property window
                List<IPWFormulaInput> harmonicCurrents = new List<IPWFormulaInput> { current_1, current_2, current_3 };
                // Entries start as all six aliases and are set to null where the raw channel
                // input, not the alias, is missing from SelectedHarmonicsFormulas. If only the
                // second voltage is selected, the currents become [null, null, null] and the
                // voltages become [null, voltage_2, null].
                List<IPWFormulaInput> harmonicVoltages = new List<IPWFormulaInput> { voltage_1, voltage_2, voltage_3 };
                for (int i = 0; i < receivedCurrentsPointInputs.Count; i++)
                {
                    if (!(SelectedHarmonicsFormulas.Contains(receivedCurrentsPointInputs[i])))
                    {
                        harmonicCurrents[i] = null;
                    }
                }
                for (int i = 0; i < receivedVoltagesPointInputs.Count; i++)
                {
                    if (!(SelectedHarmonicsFormulas.Contains(receivedVoltagesPointInputs[i])))
                    {
                        harmonicVoltages[i] = null;
                    }
                }
                // Built from the null-filtered lists, so harmonic analysis uses only the selected
                // channels.
                AddNPhaseHarmonicAnalysisOperations(helper, cycle, harmonicCurrents, harmonicVoltages, HarmonicsRatedFundamentalFrequency);

                // Three phases, combined with the power, fundamental and load-angle lists produced
                // above.
                AddHarmonicPowerAndRMSOperations(helper, 3, realPowers, reactivePowers, fundamentalRMSValues, fundamentalVectors, loadAngles, apparentPowers);

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                // Stores the new aliases, and the cycle frequency in the base field, so later
                // property updates and cleanup act on this formula set.
                MeasurementMethod.StoreFormula(ref _current_1, current_1, helper);
                MeasurementMethod.StoreFormula(ref _current_2, current_2, helper);
                MeasurementMethod.StoreFormula(ref _current_3, current_3, helper);
                                                                      
                MeasurementMethod.StoreFormula(ref _voltage_1, voltage_1, helper);
                MeasurementMethod.StoreFormula(ref _voltage_2, voltage_2, helper);
                MeasurementMethod.StoreFormula(ref _voltage_3, voltage_3, helper);

                MeasurementMethod.StoreFormula(ref _cycleFreq, cycleFrequency, helper);

                // Applies units, colors and raw-data flags to the new aliases before they are
                // deployed.
                UpdateOperationProperties(ConfigSetup as IPWElectricalConfigSetup, current_1, current_2, current_3, voltage_1, voltage_2, voltage_3);

                #endregion Create Formulas Object

                // Signal types are set on the aliases before the region is deployed. The
                // deployment uses the helper's operations with its last argument false, the
                // main-meter list fills the out parameter, and the return value is a new list
                // copied from the helper's operations.
                current_1.SignalType = PWSignalType.SignalTypeCurrent;
                current_2.SignalType = PWSignalType.SignalTypeCurrent;
                current_3.SignalType = PWSignalType.SignalTypeCurrent;

                voltage_1.SignalType = PWSignalType.SignalTypeVoltage;
                voltage_2.SignalType = PWSignalType.SignalTypeVoltage;
                voltage_3.SignalType = PWSignalType.SignalTypeVoltage;

                // Deploy this measurement point on the FDB
                database.DeployRegion(Identifier, helper.Operations, userDefinedFormulas, false);

                //store the out variable for possible main meter config setups
                possibleMainMeterConfigSetupInfos = possibleMainMeterConfigSetupInfoList;

                //copy the reference to return it
                return new List<IPWFormulaOperation>(helper.Operations);
            }
        }
    }
}
