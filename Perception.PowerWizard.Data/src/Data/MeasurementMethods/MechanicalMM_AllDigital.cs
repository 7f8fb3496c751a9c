/*
 * Builds the formula set for a mechanical measurement in which both torque and speed come from
 * digital channels, and supplies the info object that creates it. CreateFormulas reads the first
 * torque and angle inputs of the configuration setup. It derives pulse aliases, cycle-based and
 * instantaneous torque and speed, mechanical power, their statistics and torque ripple. It deploys
 * these operations to the formula database and stores the results in fields.
 * UpdateOperationPropertiesRTFDB later reapplies display properties from those fields, and
 * CleanupRTFDBFormulas releases them again. The exported info class is what the rest of the
 * program uses to list and instantiate the method.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Core.Extensions;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    #region MECHANICAL MM AllDigital

    /// <summary>
    /// This class represent the mechanical measurement method (digital speed, all digital)
    /// </summary>
    [Serializable, ExcludeFromCodeCoverage]
    internal class MechanicalMM_AllDigital : MechanicalMeasurementMethod, IPWMechanicalMeasurementMethodDigitalSpeed
    {
        #region FIELDS

        /// <summary>
        /// Alias of the first torque input; it is also the signal that drives cycle detection and
        /// the instantaneous cycle master.
        /// </summary>
        private IPWFormulaInput _torque_raw;
        /// <summary>
        /// Alias of the A pulse channel of the digital speed input, or of a name-derived string
        /// input when the angle input is a string formula.
        /// </summary>
        private IPWFormulaInput _rpm_A_pulse;
        private IPWFormulaInput _rpm_B_pulse;
        /// <summary>
        /// Alias of the reference pulse channel, resolved in the same way as the A and B pulses.
        /// </summary>
        private IPWFormulaInput _rpm_Ref_pulse;
        /// <summary>
        /// Alias of the raw pulse channel of the digital torque input, or of a derived "Torque_Raw"
        /// string input.
        /// </summary>
        private IPWFormulaInput _torque_raw_pulse;
        /// <summary>
        /// Torque averaged over the cycles of the instantaneous cycle master rather than the main
        /// cycle detection.
        /// </summary>
        private IPWFormulaInput _torque_inst;
        private IPWFormulaInput _speed_inst;
        /// <summary>
        /// The five torque ripple outputs are produced together by AddTorqueRippleOperations and
        /// only get their display properties as a group.
        /// </summary>
        private IPWFormulaInput _torqueRipple_mean;
        private IPWFormulaInput _torqueRipple_max;
        private IPWFormulaInput _torqueRipple_min;
        private IPWFormulaInput _torqueRipple_rel;
        private IPWFormulaInput _torqueRipple_abs;
        /// <summary>
        /// Holds helper-created intermediates such as the speed/60 divide. CreateFormulas appends
        /// to this very list instance, and CleanupRTFDBFormulas disposes and empties it.
        /// </summary>
        private List<IPWFormulaInput> _intermediates = new List<IPWFormulaInput>();

        #endregion FIELDS

        #region CONSTRUCTOR / DESTRUCTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalMM_AllDigital"/> class.
        /// </summary>
        /// <param name="measurementMethodInfo">The measurement method info.</param>
        /// <param name="powerWizardChannelManager">The power wizard channel manager.</param>
        /// <param name="parent">The parent.</param>
        public MechanicalMM_AllDigital(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent) :
            base(measurementMethodInfo, powerWizardChannelManager, parent, new MechanicalConfigurationSetupRequirements(1, true, true))
        {
            // intentionally left blank
        }

        /// <summary>
        /// Deserialization constructor; all state is restored by the base class, since the formula
        /// fields here are rebuilt by CreateFormulas.
        /// </summary>
        protected MechanicalMM_AllDigital(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Intentionally left blank
        }

        /// <summary>
        /// Drops every formula reference this class holds, so the fields can be filled again by the
        /// next CreateFormulas call.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            // The items are disposed before the list is cleared, because after Clear they could no
            // longer be reached. The list object itself is kept so that CreateFormulas can reuse
            // it.
            _intermediates?.Dispose();
            _intermediates?.Clear();

            _torque_raw = null;
            // Declared in the base class but assigned by this class's CreateFormulas, so it is
            // reset here together with the local fields.
            _angle_mech = null;
            _rpm_A_pulse = null;
            _rpm_B_pulse = null;
            _rpm_Ref_pulse = null;
            _torque_raw_pulse = null;
            _torque_inst = null;
            _speed_inst = null;
            _torqueRipple_mean = null;
            _torqueRipple_max = null;
            _torqueRipple_min = null;
            _torqueRipple_rel = null;
            _torqueRipple_abs = null;

            // Called last so the base class can release the inherited fields, such as torque,
            // speed and power, after the local ones.
            base.CleanupRTFDBFormulas();
        }

        #endregion ctor

        #region PROPERTIES

        /// <summary>
        /// Appended to the header comment that opens the generated formula block.
        /// </summary>
        private string FormulaVersionInformation => "version 2018 01 12";

        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// Create the connection diagram between the (output) data channels in the current configuration setup and the (input) data channels in the measurement method.
        /// </summary>
        protected override Control CreateConnectionDiagram()
        {
            // The diagram control receives this instance so it can read and edit this method's
            // channel connections.
            return new MechanicalMM_UserControl(this);
        }

        /// <summary>
        /// Update the properties of the operations in the measurement method to display them in the formula database.
        /// </summary>
        protected override void UpdateOperationPropertiesRTFDB()
        {
            //Speed & Torque
            UpdateOperationPropertiesTorqueSpeed(ConfigSetup as IPWMechanicalConfigSetup, _torque, _speed, _torque_raw, _angle_mech, _rpm_A_pulse, _rpm_B_pulse, _rpm_Ref_pulse,
                _torque_raw_pulse, _torque_inst, _speed_inst);

            //TorqueRipple
            UpdateOperationPropertiesTorqueRipple(ConfigSetup as IPWMechanicalConfigSetup, _torqueRipple_mean, _torqueRipple_max, _torqueRipple_min, _torqueRipple_rel, _torqueRipple_abs);

            // Runs after the local updates so the base class can apply properties to its own
            // stored power, statistics and cycle outputs.
            base.UpdateOperationPropertiesRTFDB();
        }

        /// <summary>Updates the formulas properties torque speed.</summary>
        private static void UpdateOperationPropertiesTorqueSpeed(IPWMechanicalConfigSetup config, IPWFormulaInput torque, IPWFormulaInput speed, IPWFormulaInput torque_raw, IPWFormulaInput angle_mech, IPWFormulaInput rpm_A_pulse, IPWFormulaInput rpm_B_pulse, IPWFormulaInput rpm_Ref_pulse,
            IPWFormulaInput torque_raw_pulse, IPWFormulaInput torque_inst, IPWFormulaInput speed_inst)
        {
            // The callers pass ConfigSetup with "as", so a setup that is not mechanical gives null
            // and no property is changed.
            if (config == null) { return; }

            // Half the speed span becomes the resolution for both speed outputs. For example, a
            // SpeedSpan of 6000 gives 3000, while every torque and pulse output uses 1.
            var resolution = config.SpeedSpan / 2d;
            GenericFormulaHelper.SetOperationProperties(torque, "Nm", true, PowerWizardColors.TORQUE_1, 1d);
            GenericFormulaHelper.SetOperationProperties(speed, "RPM", true, PowerWizardColors.RPM_1, resolution);
            // The raw torque and mechanical angle aliases are shown only as far as
            // RAW_DATA_DEFINER.ENABLE_RAW_DATA allows, unlike the computed outputs, which always
            // pass true.
            GenericFormulaHelper.SetOperationProperties(torque_raw, "Nm", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.TORQUE_1, 1d);
            GenericFormulaHelper.SetOperationProperties(angle_mech, "degree", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.ANGLE_1, 1d);
            GenericFormulaHelper.SetOperationProperties(torque_inst, "Nm", true, PowerWizardColors.TORQUE_1, 1d);
            GenericFormulaHelper.SetOperationProperties(speed_inst, "RPM", true, PowerWizardColors.RPM_1, resolution);
            // The pulse aliases carry no unit string.
            GenericFormulaHelper.SetOperationProperties(rpm_A_pulse, string.Empty, true, PowerWizardColors.RPM_1, 1d);
            GenericFormulaHelper.SetOperationProperties(rpm_B_pulse, string.Empty, true, PowerWizardColors.RPM_1, 1d);
            GenericFormulaHelper.SetOperationProperties(rpm_Ref_pulse, string.Empty, true, PowerWizardColors.RPM_1, 1d);
            GenericFormulaHelper.SetOperationProperties(torque_raw_pulse, string.Empty, true, PowerWizardColors.TORQUE_1, 1d);
        }

        /// <summary>
        /// Explicit interface member that only forwards to the inherited NrPolePairs, so both views
        /// share one value.
        /// </summary>
        int IPWMechanicalMeasurementMethodDigitalSpeed.NrPolePairs
        {
            get
            {
                return NrPolePairs;
            }

            set
            {
                NrPolePairs = value;
            }
        }

        /// <summary>
        /// Creates the formulas for the measurement method and returns the name of the final operation.
        /// </summary>
        /// <param name="database"> The database to create the operations in.</param>
        /// <param name="cycleProvider">The (possible) object that generates cycle detection code.</param>
        /// <param name="userDefinedFormulas">User defined formulas.</param>
        /// <param name="activePower">The formula input  that is the calculated active power used for cyclic detection.</param>
        /// <param name="possibleMainMeterConfigSetupInfos">Possible main meter configs to be used with this measurement method.</param>
        /// <returns>
        /// Returns a potentially empty list of <see cref="T:IPWFormulaOperation"/> objects
        /// </returns>
        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider,
            Dictionary<string, Dictionary<string, string>> userDefinedFormulas, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            // Create the formulas...
            using (GenericFormulaHelper helper = new GenericFormulaHelper(database.FormulaFactory))
            {
                // Same list object as the field, so every Add below lands in _intermediates
                // directly.
                var intermediates = _intermediates;
                // Stays null unless the pole-pair property is created below. The later
                // StoreFormula and SetOperationProperties calls then receive null.
                IPWFormulaInput polepairs_prop = null;

                // The helper records comments and separators as formula operations in call order,
                // so the order of these calls is the order of the deployed text.
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                helper.AddComment("BLOCK formulas Motor shaft only " + FormulaVersionInformation);


                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #region Variable allocation

                helper.AddRegionStart("Variable allocation");

                helper.AddComment("START of Variable allocation");

                // Torque and Speed for the instantaneous values of torque and speed.
                var torqueInput = ConfigSetup.GetChannelFormulaInputs(PWChannelType.TORQUE)[0];
                // Only the first torque input and the first angle input are used, and the indexing
                // assumes each type has at least one input.
                var angleInput = ConfigSetup.GetChannelFormulaInputs(PWChannelType.ANGLE)[0];

                // Assign all the necessary inputs
                var torque_raw = helper.AddAlias(Identifier + ".M_raw", Identifier, torqueInput);
                // Every alias is named after the method Identifier plus a suffix and is placed
                // under the Identifier group.
                var angle_mech = helper.AddAlias(Identifier + ".y_mech", Identifier, angleInput);
                // A digital speed input exposes its A, B and reference pulse sub-channels. Any
                // other input type yields null here.
                var rpm_A_channel = (angleInput as IPWDigitalSpeedChannel)?.A_Pulse_Channel as IPWFormulaInput;
                var rpm_B_channel = (angleInput as IPWDigitalSpeedChannel)?.B_Pulse_Channel as IPWFormulaInput;
                var rpm_Ref_channel = (angleInput as IPWDigitalSpeedChannel)?.Ref_Pulse_Channel as IPWFormulaInput;
                var torque_raw_channel = (torqueInput as IPWDigitalTorqueChannel)?.Raw_Pulse_Channel as IPWFormulaInput;
                // For string formula inputs, a missing pulse channel is replaced by a copy of the
                // angle input whose name is changed to the pulse name. Channels already found
                // above are left as they are.
                if (angleInput is FormulaStringInput)
                {
                    rpm_A_channel = rpm_A_channel ?? new FormulaReplaceNameStringInput(angleInput, "rpm_A");
                    rpm_B_channel = rpm_B_channel ?? new FormulaReplaceNameStringInput(angleInput, "rpm_B");
                    rpm_Ref_channel = rpm_Ref_channel ?? new FormulaReplaceNameStringInput(angleInput, "rpm_Ref");
                }
                // The torque pulse falls back in the same way, to a "Torque_Raw" name derived from
                // the torque input.
                if (torqueInput is FormulaStringInput && torque_raw_channel == null)
                {
                    torque_raw_channel = new FormulaReplaceNameStringInput(torqueInput, "Torque_Raw");
                }
                // Pulse aliases are created whatever the channel source is, so the stored pulse
                // fields exist for every successful run.
                var rpm_A = helper.AddAlias(Identifier + ".rpm_A", Identifier, rpm_A_channel);
                var rpm_B = helper.AddAlias(Identifier + ".rpm_B", Identifier, rpm_B_channel);
                var rpm_Ref = helper.AddAlias(Identifier + ".rpm_Ref", Identifier, rpm_Ref_channel);
                var torque_raw_pulse = helper.AddAlias(Identifier + ".Torque_Raw", Identifier, torque_raw_channel);
                // The pole-pair property is added only when this method needs it, and it must be
                // created inside the variable allocation region.
                if (this.CheckIfNppRequired())
                {
                    AddPropertiesForDQ0(helper, this.Identifier, this.NrPolePairs, out polepairs_prop);
                }

                helper.AddComment("END of Variable allocation");

                helper.AddRegionEnd("Variable allocation");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #endregion

                IReadOnlyList<IPWFormulaOperation> cycleOperations = null;
                IPWFormulaInput cycleAuxiliary = null;
                IPWFormulaInput cycleFreq = null;
                // Raw torque drives the external cycle detection. Without a provider,
                // cycle_detect, cycleOperations and cycleFreq all remain null.
                var cycle_detect = cycleProvider != null ? cycleProvider.GenerateFormulas(database, torque_raw, out cycleOperations, out cycleAuxiliary, out cycleFreq) : null;
                helper.AddOperations(cycleOperations);

                // Builds a separate cycle master from raw torque. Its outputs feed the
                // instantaneous torque and speed below and are stored for property updates.
                CreateInstantaneousCycleMaster(helper, torque_raw, out var instantaneousTimeConstant_alias, out var cycle_detect_inst, out var cycle_UseRTFDB_inst, out var cycle_master_inst);

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #region Cycle based computations

                helper.AddRegionStart("Cycle based computations");

                helper.AddComment("START of Computing the cycle based signals");

                // Cycle torque averages raw torque per detected cycle. Its mean and standard
                // deviation use the average settings of the diagram, and its fluctuation values
                // use the fluctuation settings.
                var torque = helper.AddCycleTCAverage(Identifier + ".M", Identifier, torque_raw, cycle_detect);
                // When no diagram exists, the null-conditional calls pass null for every setting.
                var torque_mean = helper.AddAverageMean(torque, Identifier,
                    this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
                var torque_stddev = helper.AddAverageStdDev(torque, Identifier,
                    this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);

                var torque_fluctuation_mean = helper.AddFluctuationMean(torque, Identifier,
                    this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
                var torque_fluctuation_stddev = helper.AddFluctuationStdDev(torque, Identifier,
                    this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

                // Speed in RPM is derived from the mechanical angle over the same detected cycles
                // as the cycle torque.
                var speed = helper.AddCycleRPM(Identifier + ".n", Identifier, angle_mech, cycle_detect);
                var speed_mean = helper.AddAverageMean(speed, Identifier,
                    this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
                var speed_stddev = helper.AddAverageStdDev(speed, Identifier,
                    this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);

                var speed_fluctuation_mean = helper.AddFluctuationMean(speed, Identifier,
                    this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
                var speed_fluctuation_stddev = helper.AddFluctuationStdDev(speed, Identifier,
                    this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

                // Same computations as the cycle torque and speed, but timed by the instantaneous
                // cycle master instead of cycle_detect.
                var torque_inst = helper.AddCycleTCAverage(Identifier + ".M_inst", Identifier, torque_raw, cycle_master_inst);
                var speed_inst = helper.AddCycleRPM(Identifier + ".n_inst", Identifier, angle_mech, cycle_master_inst);
                helper.AddComment("END of Computing the cycle based signals");

                helper.AddRegionEnd("Cycle based computations");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #endregion

                #region Power computations

                helper.AddRegionStart("Power computations");

                helper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
                helper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

                // Converts RPM to revolutions per second before the power product. For example,
                // 3000 RPM gives 50, and with 10 Nm of torque P_mech = 2·π·10·50 ≈ 3141.6.
                var tempfinal = helper.CreateDivide(speed, 60d);
                // The divide is only a term of the product, so it is kept in the intermediates
                // list for later disposal and for the torque ripple step.
                intermediates.Add(tempfinal);//Intermediate variables.

                // Power uses the cycle-averaged torque and speed, not the instantaneous values.
                var resultP = helper.AddMultiplication(Identifier + ".P_mech", Identifier,
                   new FormulaNumericalInput(2),
                   helper.CreatePI(),
                   torque,
                   tempfinal);
                var active_power = resultP;

                // Power gets the same four statistics as torque and speed, with the same diagram
                // settings.
                var power_mech_mean = helper.AddAverageMean(resultP, Identifier,
                    this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
                var power_mech_stddev = helper.AddAverageStdDev(resultP, Identifier,
                    this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);

                var power_mech_fluctuation_mean = helper.AddFluctuationMean(resultP, Identifier,
                    this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
                var power_mech_fluctuation_stddev = helper.AddFluctuationStdDev(resultP, Identifier,
                    this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);
                // The cycle-based mechanical power is what the caller receives as the active power
                // output.
                activePower = active_power;
                helper.AddComment("END of Computing the mechanical power / Mechanische Leistung");

                helper.AddRegionEnd("Power computations");

                #endregion Power computations

                #region TorqueRipple

                // The ripple operations receive the same intermediates list, together with raw
                // torque, cycle torque and cycle_detect.
                var streamFormulas = intermediates;
                AddTorqueRippleOperations(helper, this, this.Identifier, this.Identifier, torque_raw, torque, cycle_detect, streamFormulas,
                    out var torqueRipple_mean, out var torqueRipple_max, out var torqueRipple_min, out var torqueRipple_rel, out var torqueRipple_abs);

                #endregion TorqueRipple

                #region Collecting region (OpenFilter)

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // Closes the measurement block that the asterisk separator opened at the start.
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix); //End marker of measurement block

                #endregion

                #region Update Properties of the output formulas

                //Used for other parts of the program
                StoreFormula(ref _intermediates, intermediates, helper);
                // Storing the results in fields lets UpdateOperationPropertiesRTFDB and
                // CleanupRTFDBFormulas work on them after this method has returned. Many of the
                // targets are base class fields.
                StoreFormula(ref _torque_raw, torque_raw, helper);
                StoreFormula(ref _angle_mech, angle_mech, helper);
                StoreFormula(ref _rpm_A_pulse, rpm_A, helper);
                StoreFormula(ref _rpm_B_pulse, rpm_B, helper);
                StoreFormula(ref _rpm_Ref_pulse, rpm_Ref, helper);
                StoreFormula(ref _torque_raw_pulse, torque_raw_pulse, helper);
                StoreFormula(ref _instantaneousTimeConstant_alias, instantaneousTimeConstant_alias, helper);

                StoreFormula(ref _cycle_detect_inst, cycle_detect_inst, helper);
                StoreFormula(ref _cycle_UseRTFDB_inst, cycle_UseRTFDB_inst, helper);
                StoreFormula(ref _cycle_master_inst, cycle_master_inst, helper);
                StoreFormula(ref _torque, torque, helper);
                StoreFormula(ref _torque_mean, torque_mean, helper);
                StoreFormula(ref _torque_stddev, torque_stddev, helper);
                StoreFormula(ref _torque_fluctuation_mean, torque_fluctuation_mean, helper);
                StoreFormula(ref _torque_fluctuation_stddev, torque_fluctuation_stddev, helper);

                StoreFormula(ref _speed, speed, helper);
                StoreFormula(ref _speed_mean, speed_mean, helper);
                StoreFormula(ref _speed_stddev, speed_stddev, helper);
                StoreFormula(ref _speed_fluctuation_mean, speed_fluctuation_mean, helper);
                StoreFormula(ref _speed_fluctuation_stddev, speed_fluctuation_stddev, helper);

                StoreFormula(ref _torque_inst, torque_inst, helper);
                StoreFormula(ref _speed_inst, speed_inst, helper);

                // Torque * speed
                StoreFormula(ref _power_mech, resultP, helper);
                StoreFormula(ref _power_mech_mean, power_mech_mean, helper);
                StoreFormula(ref _power_mech_stddev, power_mech_stddev, helper);
                StoreFormula(ref _power_mech_fluctuation_mean, power_mech_fluctuation_mean, helper);
                StoreFormula(ref _power_mech_fluctuation_stddev, power_mech_fluctuation_stddev, helper);

                StoreFormula(ref _torqueRipple_mean, torqueRipple_mean, helper);
                StoreFormula(ref _torqueRipple_max, torqueRipple_max, helper);
                StoreFormula(ref _torqueRipple_min, torqueRipple_min, helper);
                StoreFormula(ref _torqueRipple_rel, torqueRipple_rel, helper);
                StoreFormula(ref _torqueRipple_abs, torqueRipple_abs, helper);

                // cycleFreq is null when no cycle provider was given.
                StoreFormula(ref _cycleFreq, cycleFreq, helper);
                StoreFormula(ref _pole_pairs, polepairs_prop, helper);

                // Applies to the fresh locals the same property setup that
                // UpdateOperationPropertiesRTFDB applies later through the stored fields.
                UpdateOperationPropertiesTorqueSpeed(ConfigSetup as IPWMechanicalConfigSetup, torque, speed, torque_raw, angle_mech, rpm_A, rpm_B, rpm_Ref,
                    torque_raw_pulse, torque_inst, speed_inst);
                UpdateOperationPropertiesTorqueRipple(ConfigSetup as IPWMechanicalConfigSetup, torqueRipple_mean, torqueRipple_max, torqueRipple_min, torqueRipple_rel, torqueRipple_abs);

                UpdateOperationProperties(ConfigSetup as IPWMechanicalConfigSetup, resultP, speed, torque, instantaneousTimeConstant_alias,
                    power_mech_mean, speed_mean, torque_mean,
                    power_mech_stddev, speed_stddev, torque_stddev,
                    power_mech_fluctuation_mean, speed_fluctuation_mean, torque_fluctuation_mean,
                    power_mech_fluctuation_stddev, speed_fluctuation_stddev, torque_fluctuation_stddev,
                    cycle_detect_inst, cycle_UseRTFDB_inst, cycle_master_inst);

                // polepairs_prop is null whenever pole pairs were not required.
                GenericFormulaHelper.SetOperationProperties(polepairs_prop, string.Empty, true, PowerWizardColors.POLEPAIRS, 1d);

                #endregion

                #region Color assigned

                // Tags the main outputs with signal types so other parts can tell cycle-based
                // signals from instantaneous ones. The cycle master is marked internal.
                torque.SignalType = PWSignalType.CycleTorque;
                speed.SignalType = PWSignalType.CycleBasedMechanicalSpeed;
                angle_mech.SignalType = PWSignalType.Angle;
                torque_inst.SignalType = PWSignalType.InstantaneousMechanicalTorque;
                speed_inst.SignalType = PWSignalType.InstantaneousMechanicalSpeed;
                resultP.SignalType = PWSignalType.InstantaneousMechanicalPower;
                cycle_master_inst.SignalType = PWSignalType.InternalSignal;

                #endregion

                #region Store formulas in formula database

                // Deploys every operation gathered by the helper, including comments and cycle
                // operations, under this method's Identifier together with the user-defined
                // formulas.
                database.DeployRegion(Identifier, helper.Operations, userDefinedFormulas, false);

                #endregion

                #region Fill the output

                var mainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();
                // The main meter candidates are built from cycle torque, speed, power and cycle
                // frequency.
                AddSingleMechanicalMainMeterConfigSetups(torque, speed, active_power, cycleFreq, ref mainMeterConfigSetupInfos);
                possibleMainMeterConfigSetupInfos = mainMeterConfigSetupInfos;

                // Copies the operations into a new list before the using block disposes the
                // helper.
                return new List<IPWFormulaOperation>(helper.Operations);

                #endregion
            }
        }

        #endregion METHODS
    }

    /// <summary>
    /// The mechanical digital speed digital torque measurement method info.
    /// </summary>
    [Serializable]
    [Export(typeof(IPWMeasurementMethodInfo))]
    public sealed class MechanicalMM_AllDigitalInfo : IPWMeasurementMethodInfo, ISerializable
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalMM_AllDigitalInfo"/> class.
        /// </summary>
        public MechanicalMM_AllDigitalInfo() { }

        #endregion

        #region IPWMeasurementMethodInfo members

        /// <summary>
        /// Gets the measurement method name used in the user interface.
        /// </summary>
        string IPWMeasurementMethodInfo.Name
        {
            // Display name comes from the resource strings.
            get { return Properties.Resources.IDS_MECH_DIGTORQUE_DIGSPEED_NAME; }
        }

        /// <summary>
        /// Gets the measurement method description used in the user interface.
        /// </summary>
        string IPWMeasurementMethodInfo.Description
        {
            get { return Properties.Resources.IDS_MECH_DIGTORQUE_DIGSPEED_DESC; }
        }

        /// <summary>
        /// Creates a measurement method.
        /// </summary>
        /// <param name="powerWizardChannelManager">The power wizard channel manager.</param>
        /// <param name="parent">The measurement point the method belongs to.</param>
        /// <returns>A <see cref="IPWMeasurementMethodInfo"/> The new measurement method object.</returns>
        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
        {
            // Passes itself as the info object, so each created method is linked back to this
            // descriptor.
            return new MechanicalMM_AllDigital(this, powerWizardChannelManager, parent);
        }

        /// <summary>
        /// Gets the type of the measurement method.
        /// </summary>
        Type IPWMeasurementMethodInfo.MeasurementMethodType
        {
            // Reports the type that CreateMeasurementMethod instantiates.
            get { return typeof(MechanicalMM_AllDigital); }
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalMM_AllDigitalInfo"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        internal MechanicalMM_AllDigitalInfo(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the component.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
        #endregion

    }
    #endregion
}
