/*
 * Builds the formula chain for a mechanical measurement that reads an analog torque channel and an
 * analog speed channel. The raw channels are aliased, reduced to cycle means, and combined into
 * mechanical power, with average and fluctuation statistics and torque ripple. All of it is
 * deployed into the formula database under the method's Identifier. CreateFormulas keeps the
 * resulting inputs in fields, both its own and inherited ones; UpdateOperationPropertiesRTFDB
 * later reapplies display properties through them, and CleanupRTFDBFormulas releases them. The
 * exported companion info class acts as the factory that creates this method.
 */
extern alias Interops;
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Windows.Forms;
using Interops::Perception.PowerWizard;
using Perception.Core.Extensions;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using Perception.PowerWizard.Data.Properties;
using System.Runtime.Serialization;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Measurement method for an all-analog shaft: the formulas exist only after CreateFormulas has
    /// run, and they are dropped again by CleanupRTFDBFormulas.
    /// </summary>
    [Serializable]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]    
    class MechanicalMM_AllAnalog : MechanicalMeasurementMethod
    {
        /// <summary>
        /// Raw torque alias, named Identifier + ".M_raw"; stored so its display properties can be
        /// refreshed later.
        /// </summary>
        private IPWFormulaInput _torque_raw;
        private IPWFormulaInput _speed_raw;
        /// <summary>
        /// Helper-created operations that get no named field, such as the n/60 divide; kept so
        /// cleanup can dispose them.
        /// </summary>
        private List<IPWFormulaInput> _intermediates = new List<IPWFormulaInput>();
        /// <summary>
        /// Torque ripple outputs produced by AddTorqueRippleOperations, stored for property updates
        /// and cleanup.
        /// </summary>
        private IPWFormulaInput _torqueRipple_mean;
        private IPWFormulaInput _torqueRipple_max;
        private IPWFormulaInput _torqueRipple_min;
        private IPWFormulaInput _torqueRipple_rel;
        private IPWFormulaInput _torqueRipple_abs;

        /// <summary>
        /// Hands the base a fixed MechanicalConfigurationSetupRequirements; no formulas are built
        /// until CreateFormulas is called.
        /// </summary>
        public MechanicalMM_AllAnalog(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent) : base(measurementMethodInfo, powerWizardChannelManager, parent, 
            new MechanicalConfigurationSetupRequirements(1, 1, 0, 0, true, false))
        {
        }

        /// <summary>
        /// Restores state through the base only. Field initializers still run, so _intermediates is
        /// an empty list and the ripple and raw fields stay null.
        /// </summary>
        protected MechanicalMM_AllAnalog(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Releases the formulas this class owns, then lets the base release the shared torque,
        /// speed and power fields.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            // Dispose runs before Clear, because clearing first would lose the references that
            // need disposing. The null-conditionals tolerate a null list.
            _intermediates?.Dispose();
            _intermediates?.Clear();

            // Nulling these fields means a later UpdateOperationPropertiesRTFDB passes nulls until
            // CreateFormulas runs again.
            _torque_raw = null;
            _speed_raw = null;
            _torqueRipple_mean = null;
            _torqueRipple_max = null;
            _torqueRipple_min = null;
            _torqueRipple_rel = null;
            _torqueRipple_abs = null;

            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// Written into the header comment of the generated formula block, so deployed formulas
        /// show which formula set produced them.
        /// </summary>
        private string FormulaVersionInformation { get { return "version 2018 01 12"; } }
        
        protected override Control CreateConnectionDiagram()
        {
            return new MechanicalMM_UserControl(this);
        }
        
        /// <summary>
        /// Reapplies units, colours and visibility to formulas stored by an earlier CreateFormulas.
        /// It uses the same helper calls as the end of CreateFormulas, then defers to the base.
        /// </summary>
        protected override void UpdateOperationPropertiesRTFDB()
        {
            UpdateOperationPropertiesTorqueSpeed(this.ConfigSetup as IPWMechanicalConfigSetup, _torque, _speed,  _torque_raw, _speed_raw);
            UpdateOperationPropertiesTorqueRipple(this.ConfigSetup as IPWMechanicalConfigSetup, _torqueRipple_mean, _torqueRipple_max, _torqueRipple_min, _torqueRipple_rel, _torqueRipple_abs);
            base.UpdateOperationPropertiesRTFDB();
        }

        /// <summary>
        /// Cycle-mean torque and speed are always marked visible. The raw inputs' visibility
        /// follows RAW_DATA_DEFINER.ENABLE_RAW_DATA, and each raw signal shares its colour with its
        /// processed counterpart.
        /// </summary>
        private static void UpdateOperationPropertiesTorqueSpeed(IPWMechanicalConfigSetup config, IPWFormulaInput torque, IPWFormulaInput speed, IPWFormulaInput torque_raw, IPWFormulaInput speed_raw)
        {
            GenericFormulaHelper.SetOperationProperties(torque, "Nm", true, PowerWizardColors.TORQUE_1, 1);
            GenericFormulaHelper.SetOperationProperties(speed, "RPM", true, PowerWizardColors.RPM_1, 1);
            GenericFormulaHelper.SetOperationProperties(torque_raw, "Nm", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.TORQUE_1, 1);
            GenericFormulaHelper.SetOperationProperties(speed_raw, "RPM", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.RPM_1, 1);
        }

        /// <summary>
        /// Emits the operations in a fixed order: variable allocation, cycle detection, cycle means
        /// and statistics, power, then ripple. It then stores the results, sets display properties,
        /// deploys the region and gathers main meter options. It returns a copy of the operations
        /// and reports P_mech through activePower.
        /// </summary>
        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(
            IPWFormulaDatabase database,
            IPWCycleProvider cycleProvider,
            Dictionary<string, Dictionary<string, string>> userDefinedFormulas,
            out IPWFormulaInput activePower,
            out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            // Disposing the helper at the end of the using block is why the operations are copied
            // into a new list before returning.
            using (var helper = new GenericFormulaHelper(database.FormulaFactory))
            {
                // A local reference to the same list, so intermediates added below land directly
                // in the field.
                var intermediates = this._intermediates;

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                helper.AddComment("BLOCK formulas Motor shaft only " + FormulaVersionInformation);
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                /*** Variabel Allocation ***/
                helper.AddRegionStart("Variable allocation");
                helper.AddComment("START of Variable allocation");

                // Only the first torque input and the first speed input are used. The code assumes
                // the config setup yields at least one of each.
                var channelFormulaInputs = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogTorque);
                var channelFormulaInputsSpeed = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogSpeed);

                var torqueInvert = new bool?(false);
                var speedInvert = new bool?(false);

                var first = channelFormulaInputs[0];
                var firstSpeed = channelFormulaInputsSpeed[0];

                // Reads the invert flags from the channel object or from the formula input,
                // depending on the input's type. A failed cast leaves the flag null.
                if (!(first is FormulaStringInput))
                {
                    var torqueChannel = first as IPWAnalogTorqueChannel;
                    var tq = torqueChannel?.InvertTorque;
                    torqueInvert = tq;
                    var speedChannel = firstSpeed as IPWAnalogSpeedChannel;
                    var sq = speedChannel?.InvertSpeed;
                    speedInvert = sq;

                } else
                {
                    if (first is IPWChannelFormulaInput)
                    {
                        var torqueInput = first as IPWChannelFormulaInput;
                        var t = torqueInput?.Invert;
                        torqueInvert = t;
                        
                        var speedInput = firstSpeed as IPWChannelFormulaInput;
                        var s = speedInput?.Invert;
                        speedInvert = s;
                    }
                    
                }

                // Aliases give the raw channels stable names under the method's region; for an
                // Identifier of "Shaft1" they become "Shaft1.M_raw" and "Shaft1.n_raw".
                var M_raw = helper.AddAlias(Identifier + ".M_raw", Identifier, first);
                var n_raw = helper.AddAlias(Identifier + ".n_raw", Identifier, firstSpeed);

                helper.AddComment("END of Variable allocation");
                helper.AddRegionEnd("Variable allocation");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                /*** Cycle Computation ***/

                IReadOnlyList<IPWFormulaOperation> channelformulas = null;
                // These stay null when no cycle provider exists, so cycleFreq, baseFreq and the
                // added channel formulas are all null in that case.
                IPWFormulaInput numberOfSubcycles = null, baseFreq = null;

                // Cycle detection is driven by the raw torque signal, and the same cycleFreq then
                // times both the torque and the speed cycle means.
                var cycleFreq = cycleProvider != null ? cycleProvider.GenerateFormulas(database, M_raw, out channelformulas, out numberOfSubcycles, out baseFreq) : null;

                helper.AddOperations(channelformulas);

                helper.AddRegionStart("Cycle based computations");
                helper.AddComment("START of Computing the cycle based signals");

                // Per-cycle mean of raw torque; the average and fluctuation statistics below are
                // built on this cycle-based value, not on the raw signal.
                var M = helper.AddCycleMean(Identifier + ".M", Identifier, M_raw, cycleFreq);
                
                // Statistics settings come from the connection diagram. If Diagram is null, every
                // setting is passed as null.
                var M_AVG = helper.AddAverageMean(M, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                var M_AVG_STDDEV = helper.AddAverageStdDev(M, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput);
                var M_FLUC_MEAN = helper.AddFluctuationMean(M, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput);
                var M_FLUC_STDDEV = helper.AddFluctuationStdDev(M, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput);

                var n = helper.AddCycleMean(Identifier + ".n", Identifier, n_raw, cycleFreq);

                var n_AVG = helper.AddAverageMean(n, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                var n_AVG_STDDEV = helper.AddAverageStdDev(n, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput);
                var n_FLUC_MEAN = helper.AddFluctuationMean(n, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput);
                var n_FLUC_STDDEV = helper.AddFluctuationStdDev(n, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput);

                helper.AddComment("END of Computing the cycle based signals");
                helper.AddRegionEnd("Cycle based computations");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // P= 2 * PI * n * T // here Nm => not Ws! so in 1/60s not 1h. Is very important in calculating integration to Ws or later in energy signals. Needs to be divided by 60 first.
                helper.AddRegionStart("Power computations");
                helper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
                helper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

                //Divide n by 60
                var divideBySixty = helper.CreateDivide(n, 60);
                // The divide is not registered under its own name, so it is tracked here to be
                // disposed with the other intermediates.
                intermediates.Add(divideBySixty);

                // P_mech = 2·π·M·(n/60). For example, 10 Nm at 3000 RPM gives 3000/60 = 50 per
                // second, so 2·π·10·50 ≈ 3141.6 Nm/s.
                var P_mech = helper.AddMultiplication(Identifier + ".P_mech", Identifier, new FormulaNumericalInput(2), helper.CreatePI(), M, divideBySixty);
                var P_mech_AVG = helper.AddAverageMean(P_mech, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                var P_mech_AVG_STDDEV = helper.AddAverageStdDev(P_mech, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput);
                var P_mech_FLUC_MEAN = helper.AddFluctuationMean(P_mech, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput);
                var P_mech_FLUC_STDDEV = helper.AddFluctuationStdDev(P_mech, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput);

                // Mechanical power is what the caller receives as this method's active power.
                activePower = P_mech;

                helper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
                helper.AddRegionEnd("Power computations");

                // Ripple uses both raw torque and cycle-mean torque over the same cycleFreq. Any
                // helper operations it creates go into the shared intermediates list.
                AddTorqueRippleOperations(helper, this, Identifier, Identifier, M_raw, M, cycleFreq, intermediates,
                                                        out IPWFormulaInput torqueRipple_mean,
                                                        out IPWFormulaInput torqueRipple_max,
                                                        out IPWFormulaInput torqueRipple_min,
                                                        out IPWFormulaInput torqueRipple_rel,
                                                        out IPWFormulaInput torqueRipple_abs);

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                // remember for later
                StoreFormula(ref _intermediates, intermediates, helper);
                StoreFormula(ref _torque_raw, M_raw, helper);
                StoreFormula(ref _speed_raw, n_raw, helper);
                StoreFormula(ref _torque, M, helper);
                StoreFormula(ref _torque_mean, M_AVG, helper);
                StoreFormula(ref _torque_stddev, M_AVG_STDDEV, helper);
                StoreFormula(ref _torque_fluctuation_mean, M_FLUC_MEAN, helper);
                StoreFormula(ref _torque_fluctuation_stddev, M_FLUC_STDDEV, helper);
                StoreFormula(ref _speed, n, helper);
                StoreFormula(ref _speed_mean, n_AVG, helper);
                StoreFormula(ref _speed_stddev, n_AVG_STDDEV, helper);
                StoreFormula(ref _speed_fluctuation_mean, n_FLUC_MEAN, helper);
                StoreFormula(ref _speed_fluctuation_stddev, n_FLUC_STDDEV, helper);
                StoreFormula(ref _power_mech, P_mech, helper);
                StoreFormula(ref _power_mech_mean, P_mech_AVG, helper);
                StoreFormula(ref _power_mech_stddev, P_mech_AVG_STDDEV, helper);
                StoreFormula(ref _power_mech_fluctuation_mean, P_mech_FLUC_MEAN, helper);
                StoreFormula(ref _power_mech_fluctuation_stddev, P_mech_FLUC_STDDEV, helper);
                StoreFormula(ref _torqueRipple_mean, torqueRipple_mean, helper);
                StoreFormula(ref _torqueRipple_max, torqueRipple_max, helper);
                StoreFormula(ref _torqueRipple_min, torqueRipple_min, helper);
                StoreFormula(ref _torqueRipple_rel, torqueRipple_rel, helper);
                StoreFormula(ref _torqueRipple_abs, torqueRipple_abs, helper);
                // The cycle frequency field receives baseFreq from the cycle provider, not
                // cycleFreq.
                StoreFormula(ref _cycleFreq, baseFreq, helper);


                // Applies display properties right away so freshly built formulas match what
                // UpdateOperationPropertiesRTFDB would later set.
                UpdateOperationPropertiesTorqueSpeed(this.ConfigSetup as IPWMechanicalConfigSetup, M, n, M_raw, n_raw);
                UpdateOperationPropertiesTorqueRipple(this.ConfigSetup as IPWMechanicalConfigSetup, torqueRipple_mean, torqueRipple_max, torqueRipple_min, torqueRipple_rel, torqueRipple_abs);
                UpdateOperationProperties(this.ConfigSetup as IPWMechanicalConfigSetup, P_mech, n, M, null,
                                                                             P_mech_AVG, n_AVG, M_AVG, P_mech_AVG_STDDEV, n_AVG_STDDEV, M_AVG_STDDEV,
                                                                             P_mech_FLUC_MEAN, n_FLUC_MEAN, M_FLUC_MEAN, P_mech_FLUC_STDDEV, n_FLUC_STDDEV, M_FLUC_STDDEV, null, null, null);
                // define signal types
                M.SignalType = PWSignalType.Torque;
                // Signal types tag each formula's role so other code can find torque, speed, raw
                // and power signals by type.
                n.SignalType = PWSignalType.RPM;
                M_raw.SignalType = PWSignalType.Torque_raw;
                n_raw.SignalType = PWSignalType.RPM_raw;
                P_mech.SignalType = PWSignalType.P_Mech;
                

                // deploy formulas in order to always get a valid initialized formula database
                database.DeployRegion(Identifier, helper.Operations, userDefinedFormulas, false);

                // Main meter configuration
                List<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos_ = new List<IPWMainMeterConfigSetupInfo>();
                // Offers main meter setups built from the cycle-mean torque and speed, mechanical
                // power and the base frequency.
                AddSingleMechanicalMainMeterConfigSetups(M, n, P_mech, baseFreq, ref possibleMainMeterConfigSetupInfos_);
                possibleMainMeterConfigSetupInfos = possibleMainMeterConfigSetupInfos_;

                // Copying detaches the returned list from the helper, which is disposed when the
                // using block ends.
                return new List<IPWFormulaOperation>(helper.Operations);
            }
        }        
    }

    /// <summary>
    /// MEF exports this class as an IPWMeasurementMethodInfo. It supplies the display name and
    /// description, and creates MechanicalMM_AllAnalog instances bound to itself.
    /// </summary>
    [Serializable]
    [Export(typeof(IPWMeasurementMethodInfo))]
    public sealed class MechanicalMM_AllAnalogInfo : IPWMeasurementMethodInfo, ISerializable
    {
        public MechanicalMM_AllAnalogInfo()
        {
        }

        string IPWMeasurementMethodInfo.Name { get { return Resources.IDS_MECH_ANATORQUE_ANASPEED_NAME; } }
        string IPWMeasurementMethodInfo.Description { get { return Resources.IDS_MECH_ANATORQUE_ANASPEED_DESC; } }
        /// <summary>
        /// Each call builds a new method instance, passing this info object as its
        /// measurementMethodInfo.
        /// </summary>
        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
        {
            return new MechanicalMM_AllAnalog(this, powerWizardChannelManager, parent);
        }
        Type IPWMeasurementMethodInfo.MeasurementMethodType { get { return typeof(MechanicalMM_AllAnalog); } }

        // Here's the implementation of object serialization:
        internal MechanicalMM_AllAnalogInfo(SerializationInfo info, StreamingContext context) { }

        /// <summary>
        /// Nothing is serialized, which matches the deserialization constructor reading nothing,
        /// since the info object holds no state.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) { }        
    }    
}
