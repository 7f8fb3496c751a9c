/*
 * Builds and manages the real-time formula set for a mechanical measurement that pairs a digital
 * torque channel with an analog rotational-speed channel. CreateFormulas aliases both channels and
 * lets the optional cycle provider derive the cycle frequency from the raw torque alias. It then
 * computes cycle-based and instantaneous torque and speed with their mean, deviation and
 * fluctuation statistics, mechanical power and torque ripple. The resulting inputs go into fields,
 * get display properties and signal types, and are deployed as one region under the method's
 * Identifier. CleanupRTFDBFormulas disposes and clears those fields, and
 * UpdateOperationPropertiesRTFDB re-applies the display properties to whatever the fields hold. A
 * small exported info class describes the method and creates instances of it.
 */
#region "Assembly imports"
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Perception.PowerWizard.Data.Properties;
using Perception.Core.Extensions;

#endregion

namespace Perception.PowerWizard.Data.MeasurementMethods
{ 
  /// <summary>
  /// Measurement method that the Info class below creates; it supplies its own formula graph and
  /// connection diagram on top of the shared mechanical base class.
  /// </summary>
  [Serializable]
  [ExcludeFromCodeCoverage]
  internal class MechanicalMM_SpeedAnalogTorqueDigital : MechanicalMeasurementMethod
  {
    #region Fields
    /// <summary>
    /// Formula inputs kept from the last CreateFormulas run so their display properties can be
    /// refreshed later; CleanupRTFDBFormulas sets them all back to null.
    /// </summary>
    private IPWFormulaInput _torque_raw_pulse;
    private IPWFormulaInput _torque_raw;
    private IPWFormulaInput _speed_raw;
    private IPWFormulaInput _torque_inst;
    private IPWFormulaInput _speed_inst;

    // created by RTFDB
    private IPWFormulaInput _torqueRipple_mean;
    /// <summary>
    /// Torque ripple results come back as out values from the shared AddTorqueRippleOperations and
    /// are stored here like the other results.
    /// </summary>
    private IPWFormulaInput _torqueRipple_max;
    private IPWFormulaInput _torqueRipple_min;
    private IPWFormulaInput _torqueRipple_rel;
    private IPWFormulaInput _torqueRipple_abs;

    // intermediate formulas
    List<IPWFormulaInput> _intermediates = new List<IPWFormulaInput>();
    #endregion

    #region Properties
    /// <summary>
    /// Fixed label appended to the header comment that CreateFormulas writes at the top of the
    /// deployed block.
    /// </summary>
    private string FormulaVersionInformation
    {
      get
      {
        return "version 2018 01 12";
      }
    }

    #endregion

    #region constructor / destructor
    /// <summary>
    /// The requirements object passed to the base class describes which channels and options this
    /// method expects; its arguments are passed through unchanged.
    /// </summary>
    public MechanicalMM_SpeedAnalogTorqueDigital(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent) :
      base(measurementMethodInfo, powerWizardChannelManager, parent, new MechanicalConfigurationSetupRequirements(0, 1, 1, 0, true, false))
    {
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Restores nothing of its own, so _intermediates starts as a new empty list through its field
    /// initializer and every other formula field stays null until CreateFormulas runs again.
    /// </summary>
    protected MechanicalMM_SpeedAnalogTorqueDigital(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion

    /// <summary>
    /// Dispose runs before Clear so the intermediate formulas are disposed while the list still
    /// holds them. Both calls use ?., so a null list is skipped. The base cleanup runs last, after
    /// this class has dropped its own references.
    /// </summary>
    internal override void CleanupRTFDBFormulas()
    {
      _intermediates?.Dispose();
      _intermediates?.Clear();
      _torque_raw_pulse = null;
      _torque_raw = null;
      _speed_raw = null;
      _torque_inst = null;
      _speed_inst = null;
      _torqueRipple_mean = null;
      _torqueRipple_max = null;
      _torqueRipple_min = null;
      _torqueRipple_rel = null;
      _torqueRipple_abs = null;
      base.CleanupRTFDBFormulas();
    }
    #region Control Creation
    /// <summary>
    /// Supplies the diagram control, built around this instance, for display in the UI.
    /// </summary>
    protected override System.Windows.Forms.Control CreateConnectionDiagram()
    {
      return new MechanicalMM_UserControl(this);
    }
    #endregion

    #region helper methods

    /// <summary>
    /// Re-applies units, colours and factors to the stored fields in the same order CreateFormulas
    /// uses: torque/speed first, then ripple, then the base-class properties.
    /// </summary>
    protected override void UpdateOperationPropertiesRTFDB()
    {
      MechanicalMM_SpeedAnalogTorqueDigital.UpdateOperationPropertiesTorqueSpeed(ConfigSetup as IPWMechanicalConfigSetup,
        _torque, _torque_raw_pulse, _torque_raw, _speed, _speed_raw, _torque_inst, _speed_inst);

      MechanicalMeasurementMethod.UpdateOperationPropertiesTorqueRipple(ConfigSetup as IPWMechanicalConfigSetup,
        _torqueRipple_mean, _torqueRipple_max, _torqueRipple_min, _torqueRipple_rel, _torqueRipple_abs);

      base.UpdateOperationPropertiesRTFDB();
    }

    /// <summary>
    /// Sets the unit, colour and factor 1.0 for each torque and speed input. The boolean argument
    /// is fixed to true except for the two raw aliases, where it follows
    /// RAW_DATA_DEFINER.ENABLE_RAW_DATA.
    /// </summary>
    private static void UpdateOperationPropertiesTorqueSpeed(IPWMechanicalConfigSetup config, IPWFormulaInput torque, IPWFormulaInput torque_raw_pulse, IPWFormulaInput torque_raw, IPWFormulaInput speed, IPWFormulaInput speed_raw, IPWFormulaInput torque_inst, IPWFormulaInput speed_inst)
    {
      GenericFormulaHelper.SetOperationProperties(torque, "Nm", true, PowerWizardColors.TORQUE_1, 1.0);
      GenericFormulaHelper.SetOperationProperties(speed, "RPM", true, PowerWizardColors.RPM_1, 1.0);

      GenericFormulaHelper.SetOperationProperties(torque_raw, "Nm", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.TORQUE_1, 1.0);
      GenericFormulaHelper.SetOperationProperties(speed_raw, "RPM", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.RPM_1, 1.0);
      GenericFormulaHelper.SetOperationProperties(torque_inst, "Nm", true, PowerWizardColors.TORQUE_1, 1.0);
      GenericFormulaHelper.SetOperationProperties(speed_inst, "RPM", true, PowerWizardColors.RPM_1, 1.0);

      // The raw pulse alias gets an empty unit string but still uses the torque colour.
      GenericFormulaHelper.SetOperationProperties(torque_raw_pulse, string.Empty, true, PowerWizardColors.TORQUE_1, 1.0);

    }


    #region implemented abstract members

    /// <summary>
    /// Emits every operation through the helper and deploys them with DeployRegion. It returns
    /// activePower as the mechanical power input and a list of main-meter setups built from torque,
    /// speed, power and the cycle-master pulses.
    /// </summary>
    protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, Dictionary<string, Dictionary<string, string>> userDefinedFormulas, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
    {
      using (GenericFormulaHelper helper = new GenericFormulaHelper(database.FormulaFactory))
      {
        // This local refers to the same list object as the field, so intermediates added below,
        // including those added by the torque ripple helper, land in the instance list.
        List<IPWFormulaInput> _intermediates = this._intermediates;

        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
        helper.AddComment("BLOCK formulas Motor shaft only " + FormulaVersionInformation);
        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

        #region Variables
        helper.AddRegionStart("Variable allocation");
        helper.AddComment("START of Variable allocation");
        // Only the first channel of each type is used, one for torque and one for rotational
        // speed.
        IPWFormulaInput torqueCh = this.ConfigSetup.GetChannelFormulaInputs(PWChannelType.PWChannelType_Torque)[0];
        IPWFormulaInput speedCh = this.ConfigSetup.GetChannelFormulaInputs(PWChannelType.PWChannelType_RotationalSpeed)[0];
        // The as cast and ?. make speedRawPulseCh null when the torque channel is not an
        // IPWDigitalTorqueChannel, and that null value is what gets aliased as Torque_Raw.
        var speedPulses = torqueCh as IPWDigitalTorqueChannel;
        var speedRawPulseCh = speedPulses?.Raw_Pulse_Channel as IPWFormulaInput;
        // The aliases are named Identifier plus a suffix, for example ".M_raw", so each
        // measurement point gets its own formula names.
        var torqueCh_raw = helper.AddAlias(this.Identifier + ".M_raw", this.Identifier, torqueCh);
        var speedCh_raw = helper.AddAlias(this.Identifier + ".n_raw", this.Identifier, speedCh);
        var torqueRawPulse = helper.AddAlias(this.Identifier + ".Torque_Raw", this.Identifier, speedRawPulseCh);

        helper.AddComment("END of Variable allocation");
        helper.AddRegionEnd("Variable allocation");
        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
        IReadOnlyList<IPWFormulaOperation> cycleOperations = null;
        IPWFormulaInput cycleIsActive = null;
        IPWFormulaInput speedCycleMasterPulses = null;

        // The cycle frequency is derived from the raw torque alias. With no cycle provider,
        // cycleFreq and the out values stay null and that null reaches the cycle-based formulas
        // below.
        IPWFormulaInput cycleFreq = cycleProvider?.GenerateFormulas(database, torqueCh_raw, out cycleOperations, out cycleIsActive, out speedCycleMasterPulses);

        helper.AddOperations(cycleOperations);

        // Creates a separate instantaneous cycle master from the raw torque; the M_inst and n_inst
        // formulas below use it instead of cycleFreq.
        CreateInstantaneousCycleMaster(helper, torqueCh_raw, out var cycle_alias, out var cycle_detect_inst, out var cycle_UseRTFDB_inst, out var cycle_master_inst);

        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
        helper.AddRegionStart("Cycle based computations");
        helper.AddComment("START of Computing the cycle based signals");
        // Torque is averaged per cycle with AddCycleTCAverage, while speed uses AddCycleMean; both
        // take cycleFreq. Each value then gets average and fluctuation mean and standard deviation
        // over the diagram's time and sample settings.
        var M = helper.AddCycleTCAverage(this.Identifier + ".M", this.Identifier, torqueCh_raw, cycleFreq);
        // The Diagram?. accesses pass null settings when no diagram exists.
        var M_mean = helper.AddAverageMean(M, this.Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
        var M_stdDev = helper.AddAverageStdDev(M, this.Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
        var M_fluct_mean = helper.AddFluctuationMean(M, this.Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
        var M_fluct_stdDev = helper.AddFluctuationStdDev(M, this.Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);
        var n = helper.AddCycleMean(this.Identifier + ".n", this.Identifier, speedCh_raw, cycleFreq);
        var n_mean = helper.AddAverageMean(n, this.Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
        var n_stdDev = helper.AddAverageStdDev(n, this.Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
        var n_fluct_mean = helper.AddFluctuationMean(n, this.Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
        var n_fluct_stdDev = helper.AddFluctuationStdDev(n, this.Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

        // Same per-cycle calculations as M and n, but clocked by the instantaneous cycle master.
        var M_inst = helper.AddCycleTCAverage(this.Identifier + ".M_inst", this.Identifier, torqueCh_raw, cycle_master_inst);
        var n_inst = helper.AddCycleMean(this.Identifier + ".n_inst", this.Identifier, speedCh_raw, cycle_master_inst);
        helper.AddComment("END of Computing the cycle based signals");
        helper.AddRegionEnd("Cycle based computations");
        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
        helper.AddRegionStart("Power computations");
        helper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
        helper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");
        // Converts RPM to revolutions per second. It is kept only as an intermediate and is
        // recorded in _intermediates so cleanup disposes it.
        var n0 = helper.CreateDivide(n,60.0);
        _intermediates.Add(n0);
        // P_mech = 2 * pi * M * n0. Example: M = 10 Nm and n = 1500 RPM give n0 = 25 and P_mech =
        // 2 * 3.1416 * 10 * 25 ≈ 1570.8.
        var powerMech = helper.AddMultiplication(this.Identifier + ".P_mech", this.Identifier, new IPWFormulaInput[] { new FormulaNumericalInput(2), helper.CreatePI(), M, n0 });
        var powerMech_mean = helper.AddAverageMean(powerMech, this.Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
        var powerMech_stdDev = helper.AddAverageStdDev(powerMech, this.Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
        var powerMech_fluct_mean = helper.AddFluctuationMean(powerMech, this.Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
        var powerMech_fluct_stdDev = helper.AddFluctuationStdDev(powerMech, this.Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

        // The mechanical power is what the caller receives as the active power of this method.
        activePower = powerMech;
        helper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
        helper.AddRegionEnd("Power computations");

        // Ripple formulas are built from the raw torque, the cycle torque M and cycleFreq; their
        // intermediates are appended to the shared list.
        MechanicalMeasurementMethod.AddTorqueRippleOperations(helper, this, Identifier, Identifier, torqueCh_raw,
          M, cycleFreq, _intermediates,
          out var torqueRipple_mean, out var torqueRipple_max, out var torqueRipple_min, out var torqueRipple_rel, out var torqueRipple_abs);


        #endregion
        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
        // store formula resutls
        StoreFormula(ref this._intermediates, _intermediates, helper);
        // Each result is handed to StoreFormula by ref together with the helper, so the fields
        // hold the inputs of this run.
        StoreFormula(ref this._torque_raw_pulse, torqueRawPulse, helper);
        StoreFormula(ref this._torque_raw, torqueCh_raw, helper);
        StoreFormula(ref this._speed_raw, speedCh_raw, helper);
        StoreFormula(ref this._torque_inst, M_inst, helper);
        StoreFormula(ref this._speed_inst, n_inst, helper);
        StoreFormula(ref this._cycle_detect_inst, cycle_detect_inst, helper);
        StoreFormula(ref this._cycle_UseRTFDB_inst,cycle_UseRTFDB_inst, helper);
        StoreFormula(ref this._cycle_master_inst,cycle_master_inst, helper);
        StoreFormula(ref this._power_mech, powerMech, helper);
        StoreFormula(ref this._speed, n, helper);
        StoreFormula(ref this._torque, M, helper);
        StoreFormula(ref this._instantaneousTimeConstant_alias, cycle_alias, helper);
        StoreFormula(ref this._power_mech_mean, powerMech_mean, helper);
        StoreFormula(ref this._speed_mean, n_mean, helper);
        StoreFormula(ref this._torque_mean, M_mean, helper);
        StoreFormula(ref this._power_mech_stddev, powerMech_stdDev, helper);
        StoreFormula(ref this._speed_stddev, n_stdDev, helper);
        StoreFormula(ref this._torque_stddev, M_stdDev, helper);
        StoreFormula(ref this._power_mech_fluctuation_mean, powerMech_fluct_mean, helper);
        StoreFormula(ref this._speed_fluctuation_mean, n_fluct_mean, helper);
        StoreFormula(ref this._torque_fluctuation_mean, M_fluct_mean, helper);
        StoreFormula(ref this._power_mech_fluctuation_stddev, powerMech_fluct_stdDev, helper);
        StoreFormula(ref this._speed_fluctuation_stddev, n_fluct_stdDev, helper);
        StoreFormula(ref this._torque_fluctuation_stddev, M_fluct_stdDev, helper);

        StoreFormula(ref this._torqueRipple_mean, torqueRipple_mean, helper);
        StoreFormula(ref this._torqueRipple_max, torqueRipple_max, helper);
        StoreFormula(ref this._torqueRipple_min, torqueRipple_min, helper);
        StoreFormula(ref this._torqueRipple_rel, torqueRipple_rel, helper);
        StoreFormula(ref this._torqueRipple_abs, torqueRipple_abs, helper);

        // _cycleFreq receives speedCycleMasterPulses from the cycle provider rather than the
        // cycleFreq return value.
        StoreFormula(ref this._cycleFreq, speedCycleMasterPulses, helper);

        // Properties are applied to the new local results here, which are the same objects just
        // stored in the fields.
        UpdateOperationPropertiesTorqueSpeed(this.ConfigSetup as IPWMechanicalConfigSetup, M, torqueRawPulse, torqueCh_raw, n, speedCh_raw, M_inst, n_inst);
        MechanicalMeasurementMethod.UpdateOperationPropertiesTorqueRipple(this.ConfigSetup as IPWMechanicalConfigSetup,
          torqueRipple_mean,  torqueRipple_max, torqueRipple_min, torqueRipple_rel, torqueRipple_abs);


        UpdateOperationProperties(this.ConfigSetup as IPWMechanicalConfigSetup,
          powerMech, n, M, cycle_alias, powerMech_mean, n_mean, M_mean, powerMech_stdDev, n_stdDev, M_stdDev,
          powerMech_fluct_mean, n_fluct_mean, M_fluct_mean, powerMech_fluct_stdDev, n_fluct_stdDev, M_fluct_stdDev,
          cycle_detect_inst, cycle_UseRTFDB_inst, cycle_master_inst);
        // Signal types are assigned after the properties and before DeployRegion, marking torque
        // and speed as cycle-start or instantaneous values and the instantaneous cycle master as
        // reversed.
        M.SignalType = PWSignalType.PWSignalType_Torque_cycleStart;
        n.SignalType = PWSignalType.PWSignalType_RotationalSpeed_cycleStart;
        M_inst.SignalType = PWSignalType.PWSignalType_Torque_instantenous;
        n_inst.SignalType = PWSignalType.PWSignalType_RotationalSpeed_instantaneous;
        powerMech.SignalType = PWSignalType.PWSignalType_MechanicalPower;
        cycle_master_inst.SignalType = PWSignalType.PWSignalType_cyclemaster_instantaneous_Reversed;

        // Deploys all helper operations as one region keyed by Identifier, together with the
        // user-defined formulas passed in.
        database.DeployRegion(this.Identifier, helper.Operations, userDefinedFormulas, false);

        List<IPWMainMeterConfigSetupInfo> mainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();

        // Builds the main-meter setups from cycle torque, cycle speed, power and the cycle-master
        // pulses, appending them to the list passed by ref.
        AddSingleMechanicalMainMeterConfigSetups(
                M,
                n,
                powerMech,
                speedCycleMasterPulses,
                ref mainMeterConfigSetupInfos);
        possibleMainMeterConfigSetupInfos = mainMeterConfigSetupInfos;

        // Copies the operations into a new list while still inside the using block, before the
        // helper is disposed.
        return new List<IPWFormulaOperation>(helper.Operations);
      }
    }

    #endregion

    #endregion
  }


  #region MechanicalMM_SpeedAnalogTorqueDigitalInfo

  /// <summary>
  /// Exported through MEF as an IPWMeasurementMethodInfo so composition can find it. It carries no
  /// state, only resource strings and a factory.
  /// </summary>
  [Serializable]
  [Export(typeof(IPWMeasurementMethodInfo))]
  public sealed class MechanicalMM_SpeedAnalogTorqueDigitalInfo : IPWMeasurementMethodInfo, ISerializable
  {
    public MechanicalMM_SpeedAnalogTorqueDigitalInfo()
    {
    }

    #region IPWMeasurementMethodInfo members

    /// <summary>
    /// Name and Description come from resource strings, so they follow the resource culture.
    /// </summary>
    string IPWMeasurementMethodInfo.Name
    {
      get
      {
        return Resources.IDS_MECH_DIGTORQUE_ANASPEED_NAME;
      }
    }

    string IPWMeasurementMethodInfo.Description
    {
      get
      {
        return Resources.IDS_MECH_DIGTORQUE_ANASPEED_DESC;
      }
    }

    /// <summary>
    /// Passes itself as the info object, so the created method is linked to this descriptor.
    /// </summary>
    IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
    {
      return new MechanicalMM_SpeedAnalogTorqueDigital(this, powerWizardChannelManager, parent);
    }

    /// <summary>
    /// Reports the concrete method type without creating an instance.
    /// </summary>
    Type IPWMeasurementMethodInfo.MeasurementMethodType
    {
      get
      {
        return typeof(MechanicalMM_SpeedAnalogTorqueDigital);
      }
    }

    #endregion

    #region Serialization

    /// <summary>
    /// No state to restore; the descriptor is fully defined by its code.
    /// </summary>
    internal MechanicalMM_SpeedAnalogTorqueDigitalInfo(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
    }

    /// <summary>
    /// Writes nothing, matching the empty deserialization constructor.
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
    }

    #endregion
  }

  #endregion
}
