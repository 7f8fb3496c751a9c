/*
 * Builds the formula set for a mechanical measurement that reads torque from an analog channel and
 * shaft angle from a digital speed channel. From these it derives cycle-averaged and instantaneous
 * torque and speed, mechanical power, their statistics and torque ripple. CreateFormulas emits
 * every operation through a GenericFormulaHelper, deploys them into the formula database under the
 * method's Identifier and keeps the resulting inputs in fields. UpdateOperationPropertiesRTFDB
 * later reapplies unit strings, colors and scale values to those stored fields.
 * CleanupRTFDBFormulas disposes the intermediate list and nulls the stored inputs, so the next
 * CreateFormulas run starts from empty fields. MechanicalMM_SpeedDigitalTorqueAnalogInfo is the
 * exported factory that constructs the method, and RAW_DATA_DEFINER supplies one shared flag for
 * the raw-data outputs.
 */
using Perception.Core.Extensions;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Measurement method with one analog torque input and one digital speed input. The A, B and
    /// reference pulse aliases are resolved from the digital speed channel inside CreateFormulas.
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    internal class MechanicalMM_SpeedDigitalTorqueAnalog : MechanicalMeasurementMethod, IPWMechanicalMeasurementMethodDigitalSpeed
    {
        #region Used for Calculation
        /// <summary>
        /// Holds results created only as steps inside larger formulas, such as n/60 and the
        /// torque-ripple intermediates. The same list object is reused across CreateFormulas runs,
        /// and CleanupRTFDBFormulas disposes and empties it.
        /// </summary>
        private List<IPWFormulaInput> _intermediates = new List<IPWFormulaInput>();
        /// <summary>
        /// Stored inputs from the last CreateFormulas run. They are null before the first run and
        /// after CleanupRTFDBFormulas, and UpdateOperationPropertiesRTFDB reads them to refresh
        /// display properties.
        /// </summary>
        private IPWFormulaInput _torque_raw = null;
        /// <summary>
        /// Aliases for the A, B and reference pulse channels of the digital speed input; they are
        /// shown with an empty unit string.
        /// </summary>
        private IPWFormulaInput _rpm_A_pulse = null;
        private IPWFormulaInput _rpm_B_pulse = null;
        private IPWFormulaInput _rpm_Ref_pulse = null;
        /// <summary>
        /// Torque and speed clocked by the instantaneous cycle master rather than by the cycle
        /// provider's node.
        /// </summary>
        private IPWFormulaInput _torque_inst = null;
        private IPWFormulaInput _speed_inst = null;
        /// <summary>
        /// Outputs of AddTorqueRippleOperations, whose properties are refreshed through
        /// UpdateOperationPropertiesTorqueRipple.
        /// </summary>
        private IPWFormulaInput _torqueRipple_mean = null;
        private IPWFormulaInput _torqueRipple_max = null;
        private IPWFormulaInput _torqueRipple_min = null;
        private IPWFormulaInput _torqueRipple_rel = null;
        private IPWFormulaInput _torqueRipple_abs = null;
        #endregion //Used for Calculation

		/// <summary>
		/// The constructor body adds nothing. The requirements object handed to the base is the
		/// only setup specific to this method.
		/// </summary>
		public MechanicalMM_SpeedDigitalTorqueAnalog(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
            : base(measurementMethodInfo, powerWizardChannelManager, parent, new MechanicalConfigurationSetupRequirements(1, 0, 0, 1, true, true))
        {
        }



        /// <summary>
        /// Field initializers still run in this constructor, so _intermediates gets a new empty
        /// list and the other formula fields start null. Nothing of this class is read from info.
        /// </summary>
        protected MechanicalMM_SpeedDigitalTorqueAnalog(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        #region Calculation, Properties

        internal override void CleanupRTFDBFormulas()
        {
            // Dispose runs while the list still holds its entries. Clear afterwards keeps the same
            // list object, which CreateFormulas fills again through localIntermediates. The
            // null-conditional calls skip a null list.
            _intermediates?.Dispose();
            _intermediates?.Clear();
            // Every stored input of this class is dropped here, together with the inherited
            // _angle_mech; the base cleanup runs last.
            _torque_raw = null;
            _angle_mech = null;
            _rpm_A_pulse = null;_rpm_B_pulse = null;_rpm_Ref_pulse = null;
            _torque_inst = null;
            _speed_inst = null;
            _torqueRipple_mean = null;
            _torqueRipple_max = null;
            _torqueRipple_min = null;
            _torqueRipple_rel = null;
            _torqueRipple_abs = null;
            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// Appended to the header comment that CreateFormulas writes at the start of the formula
        /// block.
        /// </summary>
        string FormulaVersionInformation => "version 2018 01 12";

        /// <summary>
        /// Explicit interface implementation that forwards to the inherited NrPolePairs. Reads and
        /// writes through the interface therefore reach the same value that CreateFormulas passes
        /// to AddPropertiesForDQ0.
        /// </summary>
        int IPWMechanicalMeasurementMethodDigitalSpeed.NrPolePairs { get => this.NrPolePairs; set => this.NrPolePairs = value; }

        /// <summary>
        /// Supplies the connection diagram control, which is built around this method instance.
        /// </summary>
        protected override Control CreateConnectionDiagram()
        {
            return new MechanicalMM_UserControl(this);
        }

        /// <summary>
        /// Reapplies display properties to the fields stored by the last CreateFormulas run. Before
        /// the first run, or after cleanup, the arguments passed are null.
        /// </summary>
        protected override void UpdateOperationPropertiesRTFDB()
        {
            // The setup is cast with as, so a setup that is not an IPWMechanicalConfigSetup
            // arrives as null and the helper returns without setting anything.
            UpdateOperationPropertiesTorqueSpeed(ConfigSetup as IPWMechanicalConfigSetup, _torque, _speed, _torque_raw, _angle_mech, _rpm_A_pulse, _rpm_B_pulse, _rpm_Ref_pulse, _torque_inst, _speed_inst);
            UpdateOperationPropertiesTorqueRipple(ConfigSetup as IPWMechanicalConfigSetup, _torqueRipple_mean, _torqueRipple_max, _torqueRipple_min, _torqueRipple_rel, _torqueRipple_abs);
            base.UpdateOperationPropertiesRTFDB();
        }
        /// <summary>
        /// Sets a unit string, a flag, a color and a final numeric argument for each torque, speed
        /// and pulse output. Speed and instantaneous speed take half the configured speed span as
        /// that number, and the others take 1.
        /// </summary>
        private static void UpdateOperationPropertiesTorqueSpeed(IPWMechanicalConfigSetup config, IPWFormulaInput torque, IPWFormulaInput speed, IPWFormulaInput torque_raw, IPWFormulaInput angle_mech, IPWFormulaInput rpm_A_pulse, IPWFormulaInput rpm_B_pulse, IPWFormulaInput rpm_Ref_pulse, IPWFormulaInput torque_inst, IPWFormulaInput speed_inst)
        {
            if (config == null) { return; }
            // Example: a SpeedSpan of 6000 gives 3000.0. That value is passed for speed and
            // speed_inst, in the position where the torque outputs pass 1.0.
            double speedRange = config.SpeedSpan / 2.0;
            GenericFormulaHelper.SetOperationProperties(torque, "Nm", true, PowerWizardColors.TORQUE_1, 1.0);
            GenericFormulaHelper.SetOperationProperties(speed, "RPM", true, PowerWizardColors.RPM_1, speedRange);
            // The raw torque and the mechanical angle take their flag from
            // RAW_DATA_DEFINER.ENABLE_RAW_DATA instead of the literal true that the other outputs
            // use.
            GenericFormulaHelper.SetOperationProperties(torque_raw, "Nm", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.TORQUE_1, 1.0);
            GenericFormulaHelper.SetOperationProperties(angle_mech, "degree", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.ANGLE_1, 1.0);
            GenericFormulaHelper.SetOperationProperties(torque_inst, "Nm", true, PowerWizardColors.TORQUE_1, 1.0);
            GenericFormulaHelper.SetOperationProperties(speed_inst, "RPM", true, PowerWizardColors.RPM_1, speedRange);
            // Pulse inputs have no unit, so an empty unit string is passed.
            GenericFormulaHelper.SetOperationProperties(rpm_A_pulse, string.Empty, true, PowerWizardColors.RPM_1, 1);
            GenericFormulaHelper.SetOperationProperties(rpm_B_pulse, string.Empty, true, PowerWizardColors.RPM_1, 1);
            GenericFormulaHelper.SetOperationProperties(rpm_Ref_pulse, string.Empty, true, PowerWizardColors.RPM_1, 1);
        }

        /// <summary>
        /// Function to create all formulas
        /// </summary>
        /// <param name="database">Database to operate with</param>
        /// <returns></returns>
        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, Dictionary<string, Dictionary<string, string>> userDefinedFormulas, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            // The helper collects every operation and comment below in the order they are added.
            // Its Operations are deployed and then copied out before the using block disposes it.
            using (GenericFormulaHelper helper = new Perception.PowerWizard.Data.Formula.GenericFormulaHelper(database.FormulaFactory))
            {
                // Refers to the same list as the field, so intermediates added here and by
                // AddTorqueRippleOperations land in the list that cleanup later disposes.
                List<IPWFormulaInput> localIntermediates = _intermediates;
                IPWFormulaInput local_M_raw, local_angle_mech, localrpm_A_pulse, localrpm_B_pulse, localrpm_Ref_pulse;
                IPWFormulaInput local_cycle_detect_inst = null, local_cycle_UseRTFDB_Inst, local_cycle_master_inst;
                // Starts null because AddPropertiesForDQ0 assigns it only when pole pairs are
                // required.
                IPWFormulaInput local_PolePairs = null;
                IPWFormulaInput local_M, local_M_mean, local_M_stddev, local_M_fluctuation_mean, local_M_fluctuation_stddev;
                IPWFormulaInput local_n, local_n_mean, local_n_stddev, local_n_fluctuation_mean, local_n_fluctuation_stddev;
                IPWFormulaInput local_M_inst, local_n_inst, local_P_mech, local_P_mech_mean, local_P_mech_stddev, local_P_mech_fluctuation_mean, local_P_mech_fluctuation_stddev;
                IPWFormulaInput local_instantaneousTimeConstant_alias;

                // The separators, comments and region markers split the emitted block into
                // allocation, cycle, power and ripple sections.
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                helper.AddComment("BLOCK formulas Motor shaft only " + FormulaVersionInformation);

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                helper.AddRegionStart("Variable allocation");
                helper.AddComment("START of Variable allocation");

                // Index 0 assumes the setup supplies at least one analog torque input and one
                // digital speed input; an empty list throws here.
                IPWFormulaInput M_raw = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Analog_Torque)[0];
                IPWFormulaInput y_mech = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Digital_Speed)[0];
                // Alias names are Identifier plus a suffix, so each instance gets its own names.
                // For example, an Identifier of Shaft1 yields Shaft1.M_raw and Shaft1.y_mech.
                local_M_raw =                   helper.AddAlias(Identifier + ".M_raw", Identifier, M_raw);
                local_angle_mech =              helper.AddAlias(Identifier + ".y_mech", Identifier, y_mech);
                // The pulse channels are read only when the speed input is an
                // IPWDigitalSpeedChannel. Otherwise, or when a channel is not an IPWFormulaInput,
                // the value is null.
                IPWFormulaInput rpmA_pulse = (y_mech as IPWDigitalSpeedChannel)?.A_Pulse_Channel as IPWFormulaInput;
                IPWFormulaInput rpmB_pulse = (y_mech as IPWDigitalSpeedChannel)?.B_Pulse_Channel as IPWFormulaInput;
                IPWFormulaInput rpmRef_pulse = (y_mech as IPWDigitalSpeedChannel)?.Ref_Pulse_Channel as IPWFormulaInput;
                // For a string-based speed input, each missing pulse input is replaced by a
                // FormulaReplaceNameStringInput built from y_mech and the name rpm_A, rpm_B or
                // rpm_Ref. Other input types keep any null.
                if (y_mech is FormulaStringInput) {
                    if (rpmA_pulse == null) { rpmA_pulse = new FormulaReplaceNameStringInput(y_mech, "rpm_A"); }
                    if (rpmB_pulse == null) { rpmB_pulse = new FormulaReplaceNameStringInput(y_mech, "rpm_B"); }
                    if (rpmRef_pulse == null) { rpmRef_pulse = new FormulaReplaceNameStringInput(y_mech, "rpm_Ref"); }
                }
                localrpm_A_pulse = helper.AddAlias(Identifier + ".rpm_A", Identifier, rpmA_pulse);
                localrpm_B_pulse = helper.AddAlias(Identifier + ".rpm_B", Identifier, rpmB_pulse);
                localrpm_Ref_pulse = helper.AddAlias(Identifier + ".rpm_Ref", Identifier, rpmRef_pulse);
                // Pole pairs are added only when CheckIfNppRequired is true, and they use the
                // NrPolePairs value at this moment.
                if (CheckIfNppRequired()) { AddPropertiesForDQ0(helper, Identifier, NrPolePairs, out local_PolePairs); }

                helper.AddComment("END of Variable allocation");
                helper.AddRegionEnd("Variable allocation");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                IReadOnlyList<IPWFormulaOperation> cycleFormulas = null;
                IPWFormulaInput cycleTriggerInput = null, cycleFreqInput = null;
                // Cycle detection is generated from the raw torque alias. Without a cycle
                // provider, the returned node, cycleFormulas and cycleFreqInput all keep their
                // null values.
                IPWFormulaInput use_RTFDB_InputNode = cycleProvider?.GenerateFormulas(
                    database, local_M_raw,
                    out cycleFormulas, out cycleTriggerInput, out cycleFreqInput);
                // The provider's cycle formulas are added before the cycle-based signals that
                // reference its node.
                helper.AddOperations(cycleFormulas);

                #region instantaneous Masterformulas
                // A second, instantaneous cycle master is also driven by raw torque. Its master
                // input clocks M_inst and n_inst, independently of the provider's node.
                CreateInstantaneousCycleMaster(helper, local_M_raw, out local_instantaneousTimeConstant_alias, out local_cycle_detect_inst, out local_cycle_UseRTFDB_Inst, out local_cycle_master_inst);

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #endregion // instantaneous Masterformulas

                helper.AddRegionStart("Cycle based computations");
                helper.AddComment("START of Computing the cycle based signals");

                // Torque
                local_M =   helper.AddCycleTCAverage(Identifier + ".M", Identifier, local_M_raw, use_RTFDB_InputNode);
                // Cycle torque M gets four statistics: average mean, average standard deviation,
                // fluctuation mean and fluctuation standard deviation. Each takes time and
                // sample-count inputs from Diagram, and the standard deviations also take a Bessel
                // compensation input. Without a Diagram, all these arguments are null.
                local_M_mean = helper.AddAverageMean(local_M, Identifier,
                    Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                local_M_stddev = helper.AddAverageStdDev(local_M, Identifier,
                    Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput);
                local_M_fluctuation_mean = helper.AddFluctuationMean(local_M, Identifier,
                    Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput);
                local_M_fluctuation_stddev = helper.AddFluctuationStdDev(local_M, Identifier,
                    Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput);

                //angle-speed
                local_n = helper.AddCycleRPM(Identifier + ".n", Identifier, local_angle_mech, use_RTFDB_InputNode);
                // Speed n is computed from the mechanical angle per provider cycle and gets the
                // same four statistics as torque.
                local_n_mean = helper.AddAverageMean(local_n, Identifier,
                    Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                local_n_stddev = helper.AddAverageStdDev(local_n, Identifier,
                    Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput);
                local_n_fluctuation_mean = helper.AddFluctuationMean(local_n, Identifier,
                    Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput);
                local_n_fluctuation_stddev = helper.AddFluctuationStdDev(local_n, Identifier,
                    Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput);

                // The instantaneous variants use the same raw inputs but are clocked by the
                // instantaneous master instead of the provider node.
                local_M_inst =  helper.AddCycleTCAverage(Identifier + ".M_inst", Identifier, local_M_raw, local_cycle_master_inst);
                local_n_inst =  helper.AddCycleRPM(Identifier + ".n_inst", Identifier, local_angle_mech, local_cycle_master_inst);

                helper.AddComment("END of Computing the cycle based signals");
                helper.AddRegionEnd("Cycle based computations");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // 1 rpm = (2 * pi / 60) rad/s = 2π/60 rad/s = 0.104719755 rad/s 
                // n [rpm] * 0.104719755 = y [rad/s]
                helper.AddRegionStart("Power computations");
                helper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
                helper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

                // Dividing by 60 turns rpm into revolutions per second. The result is kept only in
                // the intermediates list, so cleanup disposes it; it has no field of its own.
                IPWFormulaInput local_n_per_second = helper.CreateDivide(local_n, 60.0);
                localIntermediates.Add(local_n_per_second);
                // P_mech = 2·π·M·(n/60). Example: M = 10 Nm and n = 3000 rpm give n/60 = 50 and
                // P_mech = 2·π·10·50 ≈ 3141.6, which is watts for inputs in Nm and rpm.
                local_P_mech = helper.AddMultiplication(Identifier + ".P_mech", Identifier, new IPWFormulaInput[] {
                    new FormulaNumericalInput(2),
                    helper.CreatePI(),
                    local_M,
                    local_n_per_second });

                // Power gets the same four statistics as torque and speed.
                local_P_mech_mean = helper.AddAverageMean(local_P_mech, Identifier,
                    Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                local_P_mech_stddev = helper.AddAverageStdDev(local_P_mech, Identifier,
                    Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput);
                local_P_mech_fluctuation_mean = helper.AddFluctuationMean(local_P_mech, Identifier,
                    Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput);
                local_P_mech_fluctuation_stddev = helper.AddFluctuationStdDev(local_P_mech, Identifier,
                    Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput);

                // The cycle-based mechanical power is what the caller receives as active power.
                activePower = local_P_mech;

                helper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
                helper.AddRegionEnd("Power computations");

                // Torque ripple is built from both raw torque and cycle torque against the
                // provider node. Its helper steps are appended to the shared intermediates list.
                AddTorqueRippleOperations(helper, this, Identifier, Identifier, local_M_raw, local_M, use_RTFDB_InputNode,
                    localIntermediates,
                    out IPWFormulaInput local_torqueRipple_mean,
                    out IPWFormulaInput local_torqueRipple_max,
                    out IPWFormulaInput local_torqueRipple_min,
                    out IPWFormulaInput local_torqueRipple_rel,
                    out IPWFormulaInput local_torqueRipple_abs);

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #region Store Variables

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                // Each local is copied into its field through StoreFormula. Fields with no
                // declaration in this class, such as _torque, _speed, _power_mech, _cycleFreq and
                // _pole_pairs, are inherited. UpdateOperationPropertiesRTFDB and
                // CleanupRTFDBFormulas work on these fields later.
                StoreFormula(ref _intermediates, localIntermediates, helper);
                StoreFormula(ref _torque_raw, local_M_raw, helper);
                StoreFormula(ref _angle_mech, local_angle_mech, helper);

                StoreFormula(ref _rpm_A_pulse, localrpm_A_pulse, helper);
                StoreFormula(ref _rpm_B_pulse, localrpm_B_pulse, helper);
                StoreFormula(ref _rpm_Ref_pulse, localrpm_Ref_pulse, helper);

                StoreFormula(ref _instantaneousTimeConstant_alias, local_instantaneousTimeConstant_alias, helper);
                StoreFormula(ref _cycle_detect_inst, local_cycle_detect_inst, helper);
                StoreFormula(ref _cycle_UseRTFDB_inst, local_cycle_UseRTFDB_Inst, helper);
                StoreFormula(ref _cycle_master_inst, local_cycle_master_inst, helper);

                StoreFormula(ref _torque, local_M, helper);
                StoreFormula(ref _torque_mean, local_M_mean, helper);
                StoreFormula(ref _torque_stddev, local_M_stddev, helper);
                StoreFormula(ref _torque_fluctuation_mean, local_M_fluctuation_mean, helper);
                StoreFormula(ref _torque_fluctuation_stddev, local_M_fluctuation_stddev, helper);
                StoreFormula(ref _speed, local_n, helper);
                StoreFormula(ref _speed_mean, local_n_mean, helper);
                StoreFormula(ref _speed_stddev, local_n_stddev, helper);
                StoreFormula(ref _speed_fluctuation_mean, local_n_fluctuation_mean, helper);
                StoreFormula(ref _speed_fluctuation_stddev, local_n_fluctuation_stddev, helper);
                StoreFormula(ref _torque_inst, local_M_inst, helper);
                StoreFormula(ref _speed_inst, local_n_inst, helper);
                StoreFormula(ref _power_mech, local_P_mech, helper);
                StoreFormula(ref _power_mech_mean, local_P_mech_mean, helper);
                StoreFormula(ref _power_mech_stddev, local_P_mech_stddev, helper);
                StoreFormula(ref _power_mech_fluctuation_mean, local_P_mech_fluctuation_mean, helper);
                StoreFormula(ref _power_mech_fluctuation_stddev, local_P_mech_fluctuation_stddev, helper);
                StoreFormula(ref _torqueRipple_mean, local_torqueRipple_mean, helper);
                StoreFormula(ref _torqueRipple_max, local_torqueRipple_max, helper);
                StoreFormula(ref _torqueRipple_min, local_torqueRipple_min, helper);
                StoreFormula(ref _torqueRipple_rel, local_torqueRipple_rel, helper);
                StoreFormula(ref _torqueRipple_abs, local_torqueRipple_abs, helper);
                // The cycle frequency comes from the cycle provider and stays null without one.
                StoreFormula(ref _cycleFreq, cycleFreqInput, helper);
                StoreFormula(ref _pole_pairs, local_PolePairs, helper);

                #endregion Store Variables

                // The property setters used by UpdateOperationPropertiesRTFDB are applied directly
                // to the new locals, so the deployed region already carries its units, colors and
                // scales.
                UpdateOperationPropertiesTorqueSpeed(ConfigSetup as IPWMechanicalConfigSetup, local_M, local_n, local_M_raw, local_angle_mech, localrpm_A_pulse, localrpm_B_pulse, localrpm_Ref_pulse, local_M_inst, local_n_inst);
                UpdateOperationPropertiesTorqueRipple(ConfigSetup as IPWMechanicalConfigSetup, local_torqueRipple_mean, local_torqueRipple_max, local_torqueRipple_min, local_torqueRipple_rel, local_torqueRipple_abs);

                // Power, speed and torque, their statistics, the instantaneous time constant and
                // the instantaneous cycle inputs all go through the inherited
                // UpdateOperationProperties in one call.
                UpdateOperationProperties(ConfigSetup as IPWMechanicalConfigSetup,
                    local_P_mech,
                    local_n,
                    local_M,
                    local_instantaneousTimeConstant_alias,
                    local_P_mech_mean, local_n_mean, local_M_mean,
                    local_P_mech_stddev, local_n_stddev, local_M_stddev,
                    local_P_mech_fluctuation_mean, local_n_fluctuation_mean, local_M_fluctuation_mean,
                    local_P_mech_fluctuation_stddev, local_n_fluctuation_stddev, local_M_fluctuation_stddev,
                    local_cycle_detect_inst, local_cycle_UseRTFDB_Inst, local_cycle_master_inst);

                // Pole pairs get an empty unit string; local_PolePairs is still null here whenever
                // pole pairs were not required.
                GenericFormulaHelper.SetOperationProperties(local_PolePairs, string.Empty, true, PowerWizardColors.POLEPAIRS, 1.0);

                // Signal types are assigned before the region is deployed.
                local_M.SignalType =        PWSignalType.CycleReadAt_1_10m;
                local_n.SignalType =        PWSignalType.CycleRPM;
                local_angle_mech.SignalType = PWSignalType.InputIF_Direct;
                local_M_inst.SignalType =   PWSignalType.InputTCAverage;
                local_n_inst.SignalType =   PWSignalType.InputRPM;
                local_P_mech.SignalType =    PWSignalType.SinglePower_10m;

                local_cycle_master_inst.SignalType = PWSignalType.Combination;

                // Deploys all collected operations under this method's Identifier, together with
                // the user-defined formulas.
                database.DeployRegion(Identifier, helper.Operations, userDefinedFormulas, false);

                List<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfosInternal = new List<IPWMainMeterConfigSetupInfo>();
                // Main meter setup options are built from cycle torque, speed and power plus the
                // provider's cycle frequency.
                AddSingleMechanicalMainMeterConfigSetups(local_M, local_n, local_P_mech, cycleFreqInput, ref possibleMainMeterConfigSetupInfosInternal);

                possibleMainMeterConfigSetupInfos = possibleMainMeterConfigSetupInfosInternal;

                // A new list copies the operations while the helper is still in scope, so the
                // caller gets a list separate from the helper's own.
                return new List<IPWFormulaOperation>(helper.Operations);
            }
        }

        #endregion //Calculation, Properties

    }

    #region MeasurementMethodInfo

    /// <summary>
    /// Info class to construct MechanicalMM_SpeedDigitalTorqueAnalog class instances.
    /// Note that you MUST add these [Serializable]  and [Export(typeof(IPWMeasurementMethodInfo))] attributes!
    /// </summary>
    [Serializable]
    [Export(typeof(IPWMeasurementMethodInfo))]
    public sealed class MechanicalMM_SpeedDigitalTorqueAnalogInfo : IPWMeasurementMethodInfo, System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// public constructor
        /// </summary>
		public MechanicalMM_SpeedDigitalTorqueAnalogInfo() { }

        /// <term>Name</term>
        /// <summary>
        /// Gets the display name of this measurement method
        /// </summary>
        string IPWMeasurementMethodInfo.Name
        {
            // The display name and description come from the project resources.
            get { return Resources.IDS_MECH_ANATORQUE_DIGSPEED_NAME; }
        }

        /// <term>Description</term>
        /// <summary>
        /// Gets the description of this measurement method
        /// </summary>
        string IPWMeasurementMethodInfo.Description
        {
            get { return Resources.IDS_MECH_ANATORQUE_DIGSPEED_DESC; }
        }

        /// <summary>
        /// Creates a new measurement method and attaches it to the given parent (measurement point this belongs to)
        /// </summary>
        /// <param name="parent">The parent/owner</param>
        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
        {
            // Each call creates a new instance and passes this info object in as its measurement
            // method info.
            return new MechanicalMM_SpeedDigitalTorqueAnalog(this, powerWizardChannelManager, parent);
        }

        /// <summary>
        /// Gets the type of the measurement method class this info can handle
        /// </summary>
        Type IPWMeasurementMethodInfo.MeasurementMethodType
        {
            get { return typeof(MechanicalMM_SpeedDigitalTorqueAnalog); }
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        internal MechanicalMM_SpeedDigitalTorqueAnalogInfo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
        }

        /// <summary>
        /// The info object holds no state, so nothing is written here and the deserialization
        /// constructor reads nothing.
        /// </summary>
        void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
        }
    }
    #endregion //MeasurementMethodInfo
}

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Holds one shared switch for the raw-data outputs; its property always returns true.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class RAW_DATA_DEFINER
    {
        internal static bool ENABLE_RAW_DATA => true;
    }
}
