/*
 * Builds and maintains the real-time formula set for a two-sided gearbox measurement. One shaft
 * side is computed from torque and speed channels, and the other side is derived from it through a
 * speed ratio and an efficiency ratio. CreateFormulas picks one of four builders depending on
 * whether torque and speed are digital. Each builder first creates the measured side (A_side when
 * MeasureAtA is true, otherwise B_side) and then the derived side, and the resulting formulas are
 * kept in the fields. UpdateOperationPropertiesTorqueSpeed later re-applies units, colors and
 * ratio-dependent factors to those fields, CleanupRTFDBFormulas releases them, and
 * CreatePowerMUDataProviders chains the measured side's power provider into the derived side's.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Core.Extensions;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// The class is serializable through a SerializationInfo constructor paired with a
    /// GetObjectData override. The base class handles its own state, and this class adds only the
    /// three gearbox settings MeasureAtA, SpeedRatio and EfficiencyRatio. Formula fields are not
    /// serialized here; they are rebuilt by CreateFormulas.
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    internal class GearboxMM : MechanicalMeasurementMethod, IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod, IPWGearboxMeasurementMethod
    {
        /// <summary>
        /// Holds the SpeedRatio constant formula created by CreateFormulas_Output or
        /// CreateFormulas_Input. The SpeedRatio setter pushes new values into it through
        /// IPWUpdateValue, so it must be either the live alias from the latest build or null.
        /// </summary>
        private IPWFormulaInput _speedRatio;
        /// <summary>
        /// Holds the EfficiencyRatio constant formula from the same derived-side block as
        /// _speedRatio. The EfficiencyRatio setter updates it through IPWUpdateValue in the same
        /// way.
        /// </summary>
        private IPWFormulaInput _efficiencyRatio;
        /// <summary>
        /// Holds the formula EfficiencyRatio ÷ SpeedRatio built next to the two constants. No
        /// setter updates it directly. UpdateOperationPropertiesTorqueSpeed hands it the matching
        /// value computed on the C# side.
        /// </summary>
        private IPWFormulaInput _torqueRatio;
        /// <summary>
        /// Holds the alias of the measured side's physical torque channel. The name M_raw uses the
        /// measured side's prefix, so it is A_side when MeasureAtA is true and B_side otherwise.
        /// </summary>
        private IPWFormulaInput _torqueRaw;
        /// <summary>
        /// Holds the alias of the analog speed channel. It is set only in the builds with analog
        /// speed. In the two digital-speed builds it stays null and the speed alias is stored in
        /// _angle instead.
        /// </summary>
        private IPWFormulaInput _speedRaw;
        /// <summary>
        /// Holds whatever the builders return in their angleRaw slot, which is the y_mech alias of
        /// the digital speed channel. In the analog-speed builds nothing fills that slot, so it
        /// stays null.
        /// </summary>
        private IPWFormulaInput _angle;
        /// <summary>
        /// The _in fields are the A_side signals and the _out fields are the B_side signals.
        /// Whichever side MeasureAtA selects is computed from channels, and the other side is
        /// computed from it through the ratios.
        /// </summary>
        private IPWFormulaInput _torque_in;
        private IPWFormulaInput _speed_in;
        /// <summary>
        /// Instantaneous signals exist only when a cycle master was created and the corresponding
        /// channel is digital. Otherwise the builders leave them null, and null is stored.
        /// </summary>
        private IPWFormulaInput _torqueInst_in;
        private IPWFormulaInput _speedInst_in;
        /// <summary>
        /// Mechanical power of the A side, computed as 2·π·M·n/60 from that side's torque and speed
        /// formulas.
        /// </summary>
        private IPWFormulaInput _activePower_in;
        private IPWFormulaInput _torque_out;
        private IPWFormulaInput _speed_out;
        private IPWFormulaInput _torqueInst_out;
        private IPWFormulaInput _speedInst_out;
        /// <summary>
        /// Mechanical power of the B side. CreateFormulas also publishes it as the method's main
        /// power through the base field _power_mech.
        /// </summary>
        private IPWFormulaInput _activePower_out;
        /// <summary>
        /// The _mean fields hold averages over the window set by the diagram's AverageTime and
        /// AverageSamples inputs. CreatePowerMUDataProviders uses the power means in the
        /// entire-method averaging modes.
        /// </summary>
        private IPWFormulaInput _torque_in_mean;
        private IPWFormulaInput _speed_in_mean;
        private IPWFormulaInput _activePower_in_mean;
        private IPWFormulaInput _torque_out_mean;
        private IPWFormulaInput _speed_out_mean;
        private IPWFormulaInput _activePower_out_mean;
        /// <summary>
        /// The _stddev fields use the same averaging window plus the diagram's Bessel-compensation
        /// input.
        /// </summary>
        private IPWFormulaInput _torque_in_stddev;
        private IPWFormulaInput _speed_in_stddev;
        private IPWFormulaInput _activePower_in_stddev;
        private IPWFormulaInput _torque_out_stddev;
        private IPWFormulaInput _speed_out_stddev;
        private IPWFormulaInput _activePower_out_stddev;
        /// <summary>
        /// The _fluctuation fields are statistics over the diagram's fluctuation window settings.
        /// UpdateOperationPropertiesTorqueSpeed unblocks the storage of all twelve of their
        /// real-time expressions.
        /// </summary>
        private IPWFormulaInput _torque_in_fluctuation_mean;
        private IPWFormulaInput _speed_in_fluctuation_mean;
        private IPWFormulaInput _activePower_in_fluctuation_mean;
        private IPWFormulaInput _torque_out_fluctuation_mean;
        private IPWFormulaInput _speed_out_fluctuation_mean;
        private IPWFormulaInput _activePower_out_fluctuation_mean;
        private IPWFormulaInput _torque_in_fluctuation_stddev;
        private IPWFormulaInput _speed_in_fluctuation_stddev;
        private IPWFormulaInput _activePower_in_fluctuation_stddev;
        private IPWFormulaInput _torque_out_fluctuation_stddev;
        private IPWFormulaInput _speed_out_fluctuation_stddev;
        private IPWFormulaInput _activePower_out_fluctuation_stddev;
        /// <summary>
        /// The ripple outputs come from AddTorqueRippleOperations and are built only on the
        /// measured side. The derived-side builders set all five ripple outputs to null, so after a
        /// build either the _in ripple set or the _out ripple set is null.
        /// </summary>
        private IPWFormulaInput _torqueRipple_mean_in;
        private IPWFormulaInput _torqueRipple_max_in;
        private IPWFormulaInput _torqueRipple_min_in;
        private IPWFormulaInput _torqueRipple_rel_in;
        private IPWFormulaInput _torqueRipple_abs_in;
        private IPWFormulaInput _torqueRipple_mean_out;
        private IPWFormulaInput _torqueRipple_max_out;
        private IPWFormulaInput _torqueRipple_min_out;
        private IPWFormulaInput _torqueRipple_rel_out;
        private IPWFormulaInput _torqueRipple_abs_out;
        /// <summary>
        /// Collects unnamed helper formulas, such as speed divided by 60, so they can be disposed
        /// of and cleared together in CleanupRTFDBFormulas. Every side builder appends to this same
        /// list instance.
        /// </summary>
        private List<IPWFormulaInput> _intermediates = new List<IPWFormulaInput>();

        /// <summary>
        /// These constants are the SerializationInfo keys for the three settings. Renaming one
        /// means a saved session no longer has an entry under the new key.
        /// </summary>
        private const string serMeasureAtA = "GearboxMM.MeasureAtA";
        /// <summary>
        /// When true, the A side (the _in signals) is computed from the channels and the B side is
        /// derived. When false, the roles are reversed. Its default is true.
        /// </summary>
        private bool MeasureAtA { get; set; } = true;
        private const string serSpeedRatio = "GearboxMM.SpeedRatio";
        /// <summary>
        /// Multiplies the measured speed to obtain the B side, or divides the measured B speed to
        /// obtain the A side. A value of 0 makes the C# torque ratio in
        /// UpdateOperationPropertiesTorqueSpeed infinite for a nonzero efficiency, because double
        /// division does not throw.
        /// </summary>
        private double SpeedRatio { get; set; } = 1.0;
        private const string serEfficiencyRatio = "GearboxMM.EfficiencyRatio";
        /// <summary>
        /// Enters the signals only through the torque ratio EfficiencyRatio ÷ SpeedRatio. It
        /// therefore scales derived torque and power but never derived speed.
        /// </summary>
        private double EfficiencyRatio { get; set; } = 1.0;

        /// <summary>
        /// Constructor called when user creates a measurement method.
        /// </summary>
        public GearboxMM(
            IPWMeasurementMethodInfo measurementMethodInfo,
            IPWHardwareManager powerWizardChannelManager,
            IPWMeasurementPoint parent) :
            base(
                measurementMethodInfo,
                powerWizardChannelManager,
                parent,
                new ConfigSetups.MechanicalConfigurationSetupRequirements(
                1,
                false,
                true))
        {
        }

        /// <summary>
        /// Constructor called when measurement method is deserialized (i.e. reused from an older session).
        /// </summary>
        protected GearboxMM(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Property initializers have already run when this constructor body executes. Each
            // read therefore passes the initializer value (true, 1.0 or 1.0) as its default
            // argument.
            MeasureAtA = Core.Serialization.SerializationHelper.GetValue(info, serMeasureAtA, MeasureAtA);
            SpeedRatio = Core.Serialization.SerializationHelper.GetValue(info, serSpeedRatio, SpeedRatio);
            EfficiencyRatio = Core.Serialization.SerializationHelper.GetValue(info, serEfficiencyRatio, EfficiencyRatio);
        }

        /// <summary>
        /// Handling serialization
        /// </summary>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first, then the three keys the deserialization constructor
            // reads back. Each value is written with its explicit type.
            base.GetObjectData(info, context);
            info.AddValue(serMeasureAtA, MeasureAtA, typeof(bool));
            info.AddValue(serSpeedRatio, SpeedRatio, typeof(double));
            info.AddValue(serEfficiencyRatio, EfficiencyRatio, typeof(double));
        }

        /// <see cref="Interfaces.IPWMeasurementMethod" />
        internal override void CleanupRTFDBFormulas()
        {
            // The intermediate formulas are disposed of before the list is cleared, because
            // clearing first would leave nothing to dispose of. The list object itself is kept and
            // reused by the next build.
            _intermediates?.Dispose();
            _intermediates?.Clear();
            // After the fields are nulled, the ratio setters' casts to IPWUpdateValue give null
            // and the live update is skipped. UpdateOperationPropertiesRTFDB then passes null
            // formulas along until CreateFormulas runs again.
            _speedRatio = null;
            _efficiencyRatio = null;
            _torqueRatio = null;
            _torqueRaw = null;
            _speedRaw = null;
            _angle = null;
            _torque_in = null;
            _speed_in = null;
            _torqueInst_in = null;
            _speedInst_in = null;
            _activePower_in = null;
            _torque_out = null;
            _speed_out = null;
            _torqueInst_out = null;
            _speedInst_out = null;
            _activePower_out = null;
            _torque_in_mean = null;
            _speed_in_mean = null;
            _activePower_in_mean = null;
            _torque_out_mean = null;
            _speed_out_mean = null;
            _activePower_out_mean = null;
            _torque_in_stddev = null;
            _speed_in_stddev = null;
            _activePower_in_stddev = null;
            _torque_out_stddev = null;
            _speed_out_stddev = null;
            _activePower_out_stddev = null;
            _torque_in_fluctuation_mean = null;
            _speed_in_fluctuation_mean = null;
            _activePower_in_fluctuation_mean = null;
            _torque_out_fluctuation_mean = null;
            _speed_out_fluctuation_mean = null;
            _activePower_out_fluctuation_mean = null;
            _torque_in_fluctuation_stddev = null;
            _speed_in_fluctuation_stddev = null;
            _activePower_in_fluctuation_stddev = null;
            _torque_out_fluctuation_stddev = null;
            _speed_out_fluctuation_stddev = null;
            _activePower_out_fluctuation_stddev = null;
            _torqueRipple_mean_in = null;
            _torqueRipple_max_in = null;
            _torqueRipple_min_in = null;
            _torqueRipple_rel_in = null;
            _torqueRipple_abs_in = null;
            _torqueRipple_mean_out = null;
            _torqueRipple_max_out = null;
            _torqueRipple_min_out = null;
            _torqueRipple_rel_out = null;
            _torqueRipple_abs_out = null;
            // The base cleanup runs last, after this class has dropped its own references.
            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// A fixed label that the side builders write into their BLOCK header comments. Changing it
        /// changes only the generated comment text.
        /// </summary>
        private string FormulaVersionInformation
        {
            get => "version 2022 11 28";
        }

        #region Configuration Setup Parameters
        /// <summary>
        /// The span is read from the mechanical config setup. It is null when ConfigSetup is null.
        /// The explicit cast throws InvalidCastException if ConfigSetup is a non-null setup of
        /// another type.
        /// </summary>
        private double? SpeedSpan =>
            ((IPWMechanicalConfigSetup)ConfigSetup)?.SpeedSpan;

        /// <summary>
        /// Follows the same null and cast rules as SpeedSpan.
        /// </summary>
        private double? TorqueSpan =>
            ((IPWMechanicalConfigSetup)ConfigSetup)?.TorqueSpan;

        /// <summary>
        /// Returns half the product of the two spans, or NaN when either span is missing. For
        /// example, SpeedSpan 6000 and TorqueSpan 200 give 6000·200/2 = 600000.
        /// </summary>
        private double? PowerSpan =>
            SpeedSpan == null || TorqueSpan == null ? Double.NaN : SpeedSpan.Value * TorqueSpan.Value / 2.0;
        #endregion

        #region IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod
        /// <see cref="IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod" />
        bool IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalTorque
        {
            // The getter reads the base TorqueIsDigital. The setter stores no flag of its own and
            // takes effect only through ChangeSetupRequirements.
            get => TorqueIsDigital;
            set
            {
                // Assigning the current value returns early, so the requirements are not rebuilt
                // and no notifications are raised.
                if (value == TorqueIsDigital)
                    return;
                // Exactly one speed counter and one torque counter end up as 1. Analog speed sets
                // nSpeedChannel, digital speed sets nDigitalSpeedChannel, analog torque sets
                // nTorqueChannel and digital torque sets nTorqueSpeedChannel.
                int nTorqueChannel = 0;
                int nTorqueSpeedChannel = 0;
                int nSpeedChannel = 0;
                int nDigitalSpeedChannel = 0;

                // The speed kind is kept as it is; this setter changes only the torque kind.
                if (SpeedIsDigital)
                    nDigitalSpeedChannel = 1;
                else
                    nSpeedChannel = 1;

                if (value)
                    nTorqueSpeedChannel = 1;
                else
                    nTorqueChannel = 1;

                // With digital speed and value true, the arguments are (0, 0, 1, 1, false, true).
                // With analog speed and value false, they are (1, 1, 0, 0, false, false). The last
                // argument is true only when a digital speed channel is required.
                ChangeSetupRequirements(new ConfigSetups.MechanicalConfigurationSetupRequirements(
                    nTorqueChannel, nSpeedChannel, nTorqueSpeedChannel, nDigitalSpeedChannel, false, nDigitalSpeedChannel > 0));

                // Listeners are told about the interface property, PossibleOptionalFormulas and
                // ConfigSetup, so anything bound to those re-reads them after the requirements
                // change.
                NotifyPropertyChanged(nameof(IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalTorque));
                NotifyPropertyChanged(nameof(PossibleOptionalFormulas));
                NotifyPropertyChanged(nameof(ConfigSetup));
            }
        }

        /// <see cref="IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod" />
        bool IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalSpeed
        {
            // Mirrors UseDigitalTorque: the getter reads the base SpeedIsDigital, and the setter
            // acts only through ChangeSetupRequirements.
            get => SpeedIsDigital;
            set
            {
                // Assigning the current value returns without any change or notification.
                if (value == SpeedIsDigital)
                    return;
                int nTorqueChannel = 0;
                int nTorqueSpeedChannel = 0;
                int nSpeedChannel = 0;
                int nDigitalSpeedChannel = 0;

                // Here the new value decides the speed counter, while the torque counter follows
                // the current TorqueIsDigital.
                if (value)
                    nDigitalSpeedChannel = 1;
                else
                    nSpeedChannel = 1;

                if (TorqueIsDigital)
                    nTorqueSpeedChannel = 1;
                else
                    nTorqueChannel = 1;

                // With analog torque and value true, the arguments are (1, 0, 0, 1, false, true).
                // With digital torque and value false, they are (0, 1, 1, 0, false, false).
                ChangeSetupRequirements(new ConfigSetups.MechanicalConfigurationSetupRequirements(
                    nTorqueChannel, nSpeedChannel, nTorqueSpeedChannel, nDigitalSpeedChannel, false, nDigitalSpeedChannel > 0));

                // The same three notifications are raised as for the torque setter, so the views
                // refresh the same way after a speed-kind change.
                NotifyPropertyChanged(nameof(IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalSpeed));
                NotifyPropertyChanged(nameof(PossibleOptionalFormulas));
                NotifyPropertyChanged(nameof(ConfigSetup));
            }
        }
        #endregion

        #region IPWGearboxMeasurementMethod
        /// <see cref="IPWGearboxMeasurementMethod" />
        bool IPWGearboxMeasurementMethod.MeasureAtA
        {
            // The setter only stores the value and notifies listeners. It neither rebuilds
            // formulas nor refreshes operation properties. The builders,
            // UpdateOperationPropertiesTorqueSpeed and CreatePowerMUDataProviders read the new
            // value the next time they run.
            get => MeasureAtA;
            set
            {
                // Assigning the same side again does nothing and raises no notification.
                if (MeasureAtA == value)
                    return;
                MeasureAtA = value;
                NotifyPropertyChanged(nameof(IPWGearboxMeasurementMethod.MeasureAtA));
            }
        }

        /// <see cref="IPWGearboxMeasurementMethod" />
        double IPWGearboxMeasurementMethod.SpeedRatio
        {
            // The setter works in order: store the value, update the live SpeedRatio alias formula
            // if one exists, notify listeners, then recompute the operation properties so the
            // derived side's factors use the new ratio.
            get => SpeedRatio;
            set
            {
                // The comparison is exact. A NaN value never compares equal, so assigning NaN
                // always runs the whole update.
                if (SpeedRatio == value)
                    return;
                SpeedRatio = value;
                (_speedRatio as IPWUpdateValue)?.Update(SpeedRatio);
                NotifyPropertyChanged(nameof(IPWGearboxMeasurementMethod.SpeedRatio));
                // For example, changing SpeedRatio from 2 to 4 with EfficiencyRatio 0.9 moves the
                // torque factor on the derived side from 0.45 to 0.225. The derived speed factor
                // moves from 2 to 4.
                UpdateOperationPropertiesRTFDB();
            }
        }

        /// <see cref="IPWGearboxMeasurementMethod" />
        double IPWGearboxMeasurementMethod.EfficiencyRatio
        {
            // Mirrors the SpeedRatio property. The value is stored, the live EfficiencyRatio alias
            // is updated if present, listeners are notified, and the operation properties are
            // recomputed.
            get => EfficiencyRatio;
            set
            {
                // Exact comparison as in the SpeedRatio setter; a NaN value always proceeds.
                if (EfficiencyRatio == value)
                    return;
                EfficiencyRatio = value;
                (_efficiencyRatio as IPWUpdateValue)?.Update(EfficiencyRatio);
                NotifyPropertyChanged(nameof(IPWGearboxMeasurementMethod.EfficiencyRatio));
                // Efficiency changes leave the speed factors alone. With SpeedRatio 2, going from
                // 0.9 to 0.8 lowers the torque factor from 0.45 to 0.4.
                UpdateOperationPropertiesRTFDB();
            }
        }
        #endregion

        /// <see cref="MeasurementMethod.CreateConnectionDiagram" />
        protected override Control CreateConnectionDiagram()
        {
            // Returns a new WinForms control bound to this instance on every call.
            return new GearboxMM_UserControl(this);
        }

        /// <see cref="IPWMeasurementMethod.UpdateOperationPropertiesRTFDB" />
        protected override void UpdateOperationPropertiesRTFDB()
        {
            // Only a mechanical config setup is handled. A null setup or any other type skips both
            // the gearbox update and the base update.
            if (!(ConfigSetup is IPWMechanicalConfigSetup config))
                return;

            // Passes the stored fields rather than fresh formulas, so this has an effect only
            // after CreateFormulas has filled them. The current ratio values and MeasureAtA are
            // read at call time.
            UpdateOperationPropertiesTorqueSpeed(
                config,
                SpeedIsDigital,
                SpeedSpan,
                SpeedRatio,
                EfficiencyRatio,
                MeasureAtA,
                _speedRatio,
                _efficiencyRatio,
                _torqueRatio,
                _torqueRaw,
                _speedRaw,
                _angle,
                _torque_in,
                _speed_in,
                _torqueInst_in,
                _speedInst_in,
                _activePower_in,
                _torque_out,
                _speed_out,
                _torqueInst_out,
                _speedInst_out,
                _activePower_out,
                _torque_in_mean,
                _speed_in_mean,
                _activePower_in_mean,
                _torque_out_mean,
                _speed_out_mean,
                _activePower_out_mean,
                _torque_in_stddev,
                _speed_in_stddev,
                _activePower_in_stddev,
                _torque_out_stddev,
                _speed_out_stddev,
                _activePower_out_stddev,
                _torque_in_fluctuation_mean,
                _speed_in_fluctuation_mean,
                _activePower_in_fluctuation_mean,
                _torque_out_fluctuation_mean,
                _speed_out_fluctuation_mean,
                _activePower_out_fluctuation_mean,
                _torque_in_fluctuation_stddev,
                _speed_in_fluctuation_stddev,
                _activePower_in_fluctuation_stddev,
                _torque_out_fluctuation_stddev,
                _speed_out_fluctuation_stddev,
                _activePower_out_fluctuation_stddev,
                _torqueRipple_mean_in,
                _torqueRipple_max_in,
                _torqueRipple_min_in,
                _torqueRipple_rel_in,
                _torqueRipple_abs_in,
                _torqueRipple_mean_out,
                _torqueRipple_max_out,
                _torqueRipple_min_out,
                _torqueRipple_rel_out,
                _torqueRipple_abs_out);
            // The base properties are applied after the gearbox-specific ones.
            base.UpdateOperationPropertiesRTFDB();
        }

        /// <see cref="MechanicalMeasurementMethod.CreatePowerMUDataProviders" />
        protected override IReadOnlyList<IPWDataProvider> CreatePowerMUDataProviders(
            IPWFormulaInput activePower)
        {
            // The measured side's relative provider is always built first, because the derived
            // side's relative provider takes it as input.
            List<IPWDataProvider> mus = new List<IPWDataProvider>();

            // All four providers stay null when the averaging mode matches none of the branches.
            // In that case the method returns an empty list.
            var activePower_in_rel = default(IPWMUDataProvider);
            var activePower_in_abs = default(IPWMUDataProvider);
            var activePower_out_rel = default(IPWMUDataProvider);
            var activePower_out_abs = default(IPWMUDataProvider);

            // The averaging mode from the global Preferences decides both the provider types and
            // whether raw per-cycle power or mean power is the leading signal.
            if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.Normal)
            {
                // When the A side is measured, its relative provider gets the A-side power, torque
                // and speed plus the cycle frequency from the base field _cycleFreq.
                if (MeasureAtA)
                {
                    activePower_in_rel = new MechanicalMUDataProviderRel(
                        _activePower_in as IPWDataProvider,
                        _torque_in as IPWDataProvider,
                        _speed_in as IPWDataProvider,
                        _cycleFreq as IPWDataProvider,
                        this,
                        1);
                    // Each absolute provider pairs a power signal with the relative provider of
                    // the same side.
                    activePower_in_abs = new MUDataProviderAbs(
                        _activePower_in as IPWDataProvider,
                        activePower_in_rel);

                    // The derived B side gets only its own power and the measured side's relative
                    // provider, with no torque or speed of its own.
                    activePower_out_rel = new GearboxMUDataProviderRel(
                        _activePower_out as IPWDataProvider,
                        activePower_in_rel);
                    activePower_out_abs = new MUDataProviderAbs(
                        _activePower_out as IPWDataProvider,
                        activePower_out_rel);
                }
                else
                {
                    // When the B side is measured, the roles are swapped: B uses the torque and
                    // speed provider, and A is chained from the B-side relative provider.
                    activePower_out_rel = new MechanicalMUDataProviderRel(
                        _activePower_out as IPWDataProvider,
                        _torque_out as IPWDataProvider,
                        _speed_out as IPWDataProvider,
                        _cycleFreq as IPWDataProvider,
                        this,
                        1);
                    activePower_out_abs = new MUDataProviderAbs(
                        _activePower_out as IPWDataProvider,
                        activePower_out_rel);

                    activePower_in_rel = new GearboxMUDataProviderRel(
                        _activePower_in as IPWDataProvider,
                        activePower_out_rel);
                    activePower_in_abs = new MUDataProviderAbs(
                        _activePower_in as IPWDataProvider,
                        activePower_in_rel);
                }
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AveragingOnEntireTorqueMeasurementMethodSignalBase ||
                     Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AveragingOnEntireTorqueMeasurementMethodTimeBase)
            {
                // The entire-method averaging modes use the _mean power formulas as the leading
                // signal. The raw power, torque and speed still feed the measured side's provider
                // as well.
                if (MeasureAtA)
                {
                    // The first argument is the mean A-side power and the second is the raw A-side
                    // power. The remaining inputs match the normal-mode provider.
                    activePower_in_rel = new AverageMechanicalMUDataProviderRel(
                        _activePower_in_mean as IPWDataProvider,
                        _activePower_in as IPWDataProvider,
                        _torque_in as IPWDataProvider,
                        _speed_in as IPWDataProvider,
                        _cycleFreq as IPWDataProvider,
                        this,
                        1);
                    activePower_in_abs = new MUDataProviderAbs(
                        _activePower_in_mean as IPWDataProvider,
                        activePower_in_rel);

                    // The derived side's averaging provider is likewise chained from the measured
                    // side's relative provider, using the mean B-side power.
                    activePower_out_rel = new AverageGearboxMUDataProviderRel(
                        _activePower_out_mean as IPWDataProvider,
                        activePower_in_rel);
                    activePower_out_abs = new MUDataProviderAbs(
                        _activePower_out_mean as IPWDataProvider,
                        activePower_out_rel);
                }
                else
                {
                    // The measured B-side variant uses the mean B-side power first and the raw
                    // B-side power second.
                    activePower_out_rel = new AverageMechanicalMUDataProviderRel(
                        _activePower_out_mean as IPWDataProvider,
                        _activePower_out as IPWDataProvider,
                        _torque_out as IPWDataProvider,
                        _speed_out as IPWDataProvider,
                        _cycleFreq as IPWDataProvider,
                        this,
                        1);
                    activePower_out_abs = new MUDataProviderAbs(
                        _activePower_out_mean as IPWDataProvider,
                        activePower_out_rel);

                    activePower_in_rel = new AverageGearboxMUDataProviderRel(
                        _activePower_in_mean as IPWDataProvider,
                        activePower_out_rel);
                    activePower_in_abs = new MUDataProviderAbs(
                        _activePower_in_mean as IPWDataProvider,
                        activePower_in_rel);
                }
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AveragingOnCycleTorqueMeasurementMethodSignalBase ||
                     Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AveragingOnCycleTorqueMeasurementMethodTimeBase)
            {
                // The cycle averaging modes pass the raw per-cycle power as both the first and the
                // second argument, whereas the entire-method modes pass the mean first.
                if (MeasureAtA)
                {
                    // In this branch the same A-side power formula fills both of the leading power
                    // slots.
                    activePower_in_rel = new AverageMechanicalMUDataProviderRel(
                        _activePower_in as IPWDataProvider,
                        _activePower_in as IPWDataProvider,
                        _torque_in as IPWDataProvider,
                        _speed_in as IPWDataProvider,
                        _cycleFreq as IPWDataProvider,
                        this,
                        1);
                    activePower_in_abs = new MUDataProviderAbs(
                        _activePower_in as IPWDataProvider,
                        activePower_in_rel);

                    activePower_out_rel = new AverageGearboxMUDataProviderRel(
                        _activePower_out as IPWDataProvider,
                        activePower_in_rel);
                    activePower_out_abs = new MUDataProviderAbs(
                        _activePower_out as IPWDataProvider,
                        activePower_out_rel);
                }
                else
                {
                    // The measured B-side variant of the cycle mode also passes the raw B-side
                    // power twice.
                    activePower_out_rel = new AverageMechanicalMUDataProviderRel(
                        _activePower_out as IPWDataProvider,
                        _activePower_out as IPWDataProvider,
                        _torque_out as IPWDataProvider,
                        _speed_out as IPWDataProvider,
                        _cycleFreq as IPWDataProvider,
                        this,
                        1);
                    activePower_out_abs = new MUDataProviderAbs(
                        _activePower_out as IPWDataProvider,
                        activePower_out_rel);

                    activePower_in_rel = new AverageGearboxMUDataProviderRel(
                        _activePower_in as IPWDataProvider,
                        activePower_out_rel);
                    activePower_in_abs = new MUDataProviderAbs(
                        _activePower_in as IPWDataProvider,
                        activePower_in_rel);
                }
            }

            // The list is always ordered B relative, B absolute, A relative, A absolute, no matter
            // which side is measured. Null providers are left out.
            if (activePower_out_rel != null)
                mus.Add(activePower_out_rel);
            if (activePower_out_abs != null)
                mus.Add(activePower_out_abs);
            if (activePower_in_rel != null)
                mus.Add(activePower_in_rel);
            if (activePower_in_abs != null)
                mus.Add(activePower_in_abs);

            return mus;
        }

        /// <summary>
        /// Static so it can work either on the fresh locals from CreateFormulas or on the stored
        /// fields from UpdateOperationPropertiesRTFDB. It gives each formula a unit, a flag, a
        /// color and a numeric factor. The factor is 1.0 on the measured side and a ratio on the
        /// derived side, and with digital speed it is also multiplied by pulseFactor.
        /// </summary>
        private static void UpdateOperationPropertiesTorqueSpeed(
            IPWMechanicalConfigSetup config,
            bool speedIsDigital,
            double? speedSpan,
            double speedRatioValue,
            double efficiencyRatioValue,
            bool measureAtA,
            IPWFormulaInput speedRatio,
            IPWFormulaInput efficiencyRatio,
            IPWFormulaInput torqueRatio,
            IPWFormulaInput torqueRaw,
            IPWFormulaInput speedRaw,
            IPWFormulaInput angle,
            IPWFormulaInput torque_in,
            IPWFormulaInput speed_in,
            IPWFormulaInput torqueInst_in,
            IPWFormulaInput speedInst_in,
            IPWFormulaInput activePower_in,
            IPWFormulaInput torque_out,
            IPWFormulaInput speed_out,
            IPWFormulaInput torqueInst_out,
            IPWFormulaInput speedInst_out,
            IPWFormulaInput activePower_out,
            IPWFormulaInput torque_in_mean,
            IPWFormulaInput speed_in_mean,
            IPWFormulaInput activePower_in_mean,
            IPWFormulaInput torque_out_mean,
            IPWFormulaInput speed_out_mean,
            IPWFormulaInput activePower_out_mean,
            IPWFormulaInput torque_in_stddev,
            IPWFormulaInput speed_in_stddev,
            IPWFormulaInput activePower_in_stddev,
            IPWFormulaInput torque_out_stddev,
            IPWFormulaInput speed_out_stddev,
            IPWFormulaInput activePower_out_stddev,
            IPWFormulaInput torque_in_fluctuation_mean,
            IPWFormulaInput speed_in_fluctuation_mean,
            IPWFormulaInput activePower_in_fluctuation_mean,
            IPWFormulaInput torque_out_fluctuation_mean,
            IPWFormulaInput speed_out_fluctuation_mean,
            IPWFormulaInput activePower_out_fluctuation_mean,
            IPWFormulaInput torque_in_fluctuation_stddev,
            IPWFormulaInput speed_in_fluctuation_stddev,
            IPWFormulaInput activePower_in_fluctuation_stddev,
            IPWFormulaInput torque_out_fluctuation_stddev,
            IPWFormulaInput speed_out_fluctuation_stddev,
            IPWFormulaInput activePower_out_fluctuation_stddev,
            IPWFormulaInput torqueRipple_mean_in,
            IPWFormulaInput torqueRipple_max_in,
            IPWFormulaInput torqueRipple_min_in,
            IPWFormulaInput torqueRipple_rel_in,
            IPWFormulaInput torqueRipple_abs_in,
            IPWFormulaInput torqueRipple_mean_out,
            IPWFormulaInput torqueRipple_max_out,
            IPWFormulaInput torqueRipple_min_out,
            IPWFormulaInput torqueRipple_rel_out,
            IPWFormulaInput torqueRipple_abs_out)
        {
            // A null config skips everything, including the unblocking at the end.
            if (config == null)
                return;

            // pulseFactor stays 1.0 for analog speed. For digital speed it is half the speed span,
            // or 500 when no span is set. For example, SpeedSpan 6000 gives 3000.
            double pulseFactor = 1.0;
            if (speedIsDigital)
                pulseFactor = speedSpan.HasValue ? speedSpan.Value / 2.0 : 500.0;

            // Matches the TorqueRatio formula (efficiency ÷ speed ratio). For example, 0.9 / 2 =
            // 0.45. A speed ratio of 0 gives an infinite value for a nonzero efficiency instead of
            // throwing.
            double torqueRatioValue = efficiencyRatioValue / speedRatioValue;

            // The three ratio constants have an empty unit and share the gearbox constant color.
            // Each receives its own current value as the factor.
            GenericFormulaHelper.SetOperationProperties(
                speedRatio,
                string.Empty,
                true,
                PowerWizardColors.GEARBOX_CONSTANT_SETTING,
                speedRatioValue);

            GenericFormulaHelper.SetOperationProperties(
                efficiencyRatio,
                string.Empty,
                true,
                PowerWizardColors.GEARBOX_CONSTANT_SETTING,
                efficiencyRatioValue);

            GenericFormulaHelper.SetOperationProperties(
                torqueRatio,
                string.Empty,
                true,
                PowerWizardColors.GEARBOX_CONSTANT_SETTING,
                torqueRatioValue);

            // The raw aliases pass RAW_DATA_DEFINER.ENABLE_RAW_DATA in the flag slot instead of a
            // literal true, so their flag follows that constant.
            GenericFormulaHelper.SetOperationProperties(
                torqueRaw,
                "Nm",
                RAW_DATA_DEFINER.ENABLE_RAW_DATA,
                PowerWizardColors.TORQUE_1,
                1.0);

            // Raw speed gets only pulseFactor and never a ratio, because the raw alias always
            // belongs to the measured side.
            GenericFormulaHelper.SetOperationProperties(
                speedRaw,
                "RPM",
                RAW_DATA_DEFINER.ENABLE_RAW_DATA,
                PowerWizardColors.RPM_1,
                pulseFactor);

            // In the digital-speed builds this slot carries the y_mech alias with unit degree. In
            // the analog-speed builds it receives null.
            GenericFormulaHelper.SetOperationProperties(
                angle,
                "degree",
                RAW_DATA_DEFINER.ENABLE_RAW_DATA,
                PowerWizardColors.ANGLE_1,
                1.0);

            // The A-side factors are 1.0 when A is measured and the ratios when A is derived. For
            // example, with MeasureAtA false, a torque ratio of 0.45, a speed ratio of 2 and
            // analog speed, torque_in gets 0.45 and speed_in gets 2.
            GenericFormulaHelper.SetOperationProperties(
                torque_in,
                "Nm",
                true,
                PowerWizardColors.TORQUE_1,
                !measureAtA ? torqueRatioValue : 1.0);

            // Digital speed multiplies the ratio by pulseFactor. A speed ratio of 2 with
            // pulseFactor 3000 gives 6000 on the derived side, while the measured side gets 3000.
            GenericFormulaHelper.SetOperationProperties(
                speed_in,
                "RPM",
                true,
                PowerWizardColors.RPM_1,
                (!measureAtA ? speedRatioValue : 1.0) * pulseFactor);

            // Instantaneous signals receive the same factors as their cycle-based counterparts. In
            // builds without them the call receives null.
            GenericFormulaHelper.SetOperationProperties(
                torqueInst_in,
                "Nm",
                true,
                PowerWizardColors.TORQUE_1,
                !measureAtA ? torqueRatioValue : 1.0);

            GenericFormulaHelper.SetOperationProperties(
                speedInst_in,
                "RPM",
                true,
                PowerWizardColors.RPM_1,
                (!measureAtA ? speedRatioValue : 1.0) * pulseFactor);
            // The power factors are 1.0 on both sides, because the derived side's power formula
            // already multiplies derived torque by derived speed.
            GenericFormulaHelper.SetOperationProperties(
                activePower_in,
                "Nm/s",
                true,
                PowerWizardColors.POWER_MECH_1,
                1.0);

            // The B-side factors mirror the A side: ratios when A is measured, 1.0 when B is
            // measured. With MeasureAtA true, a torque ratio of 0.45 and a speed ratio of 2,
            // torque_out gets 0.45 and speed_out gets 2 (times pulseFactor for digital speed).
            GenericFormulaHelper.SetOperationProperties(
                torque_out,
                "Nm",
                true,
                PowerWizardColors.TORQUE_2,
                measureAtA ? torqueRatioValue : 1.0);

            GenericFormulaHelper.SetOperationProperties(
                speed_out,
                "RPM",
                true,
                PowerWizardColors.RPM_2,
                (measureAtA ? speedRatioValue : 1.0) * pulseFactor);

            GenericFormulaHelper.SetOperationProperties(
                torqueInst_out,
                "Nm",
                true,
                PowerWizardColors.TORQUE_2,
                measureAtA ? torqueRatioValue : 1.0);

            GenericFormulaHelper.SetOperationProperties(
                speedInst_out,
                "RPM",
                true,
                PowerWizardColors.RPM_2,
                (measureAtA ? speedRatioValue : 1.0) * pulseFactor);

            // B-side power uses the second mechanical power color and a factor of 1.0, like the A
            // side.
            GenericFormulaHelper.SetOperationProperties(
                activePower_out,
                "Nm/s",
                true,
                PowerWizardColors.POWER_MECH_2,
                1.0);

            // The statistics inherit the properties of the signal they are computed from. These
            // copies must therefore follow the base-signal settings above, or they would pick up
            // the previous values.
            GenericFormulaHelper.CopyOperationProperties(torque_in_mean, torque_in);
            GenericFormulaHelper.CopyOperationProperties(speed_in_mean, speed_in);
            GenericFormulaHelper.CopyOperationProperties(activePower_in_mean, activePower_in);
            GenericFormulaHelper.CopyOperationProperties(torque_out_mean, torque_out);
            GenericFormulaHelper.CopyOperationProperties(speed_out_mean, speed_out);
            GenericFormulaHelper.CopyOperationProperties(activePower_out_mean, activePower_out);

            // The standard deviations copy from the same base signals as the means.
            GenericFormulaHelper.CopyOperationProperties(torque_in_stddev, torque_in);
            GenericFormulaHelper.CopyOperationProperties(speed_in_stddev, speed_in);
            GenericFormulaHelper.CopyOperationProperties(activePower_in_stddev, activePower_in);
            GenericFormulaHelper.CopyOperationProperties(torque_out_stddev, torque_out);
            GenericFormulaHelper.CopyOperationProperties(speed_out_stddev, speed_out);
            GenericFormulaHelper.CopyOperationProperties(activePower_out_stddev, activePower_out);

            // The fluctuation statistics copy from the base signals like the averages do. The
            // power copies pass an extra false argument that the torque and speed copies omit.
            GenericFormulaHelper.CopyOperationProperties(torque_in_fluctuation_mean, torque_in);
            GenericFormulaHelper.CopyOperationProperties(speed_in_fluctuation_mean, speed_in);
            GenericFormulaHelper.CopyOperationProperties(activePower_in_fluctuation_mean, activePower_in, false);
            GenericFormulaHelper.CopyOperationProperties(torque_out_fluctuation_mean, torque_out);
            GenericFormulaHelper.CopyOperationProperties(speed_out_fluctuation_mean, speed_out);
            GenericFormulaHelper.CopyOperationProperties(activePower_out_fluctuation_mean, activePower_out, false);

            GenericFormulaHelper.CopyOperationProperties(torque_in_fluctuation_stddev, torque_in);
            GenericFormulaHelper.CopyOperationProperties(speed_in_fluctuation_stddev, speed_in);
            GenericFormulaHelper.CopyOperationProperties(activePower_in_fluctuation_stddev, activePower_in, false);
            GenericFormulaHelper.CopyOperationProperties(torque_out_fluctuation_stddev, torque_out);
            GenericFormulaHelper.CopyOperationProperties(speed_out_fluctuation_stddev, speed_out);
            GenericFormulaHelper.CopyOperationProperties(activePower_out_fluctuation_stddev, activePower_out, false);

            // Ripple mean, max and min pass false in the flag slot, while relative and absolute
            // ripple pass true. Relative ripple is in percent, and both relative and absolute
            // ripple use the EFF color.
            GenericFormulaHelper.SetOperationProperties(
                torqueRipple_mean_in,
                "Nm",
                false,
                PowerWizardColors.TORQUE_1,
                1.0);

            GenericFormulaHelper.SetOperationProperties(
                torqueRipple_max_in,
                "Nm",
                false,
                PowerWizardColors.TORQUE_1,
                1.0);

            GenericFormulaHelper.SetOperationProperties(
                torqueRipple_min_in,
                "Nm",
                false,
                PowerWizardColors.TORQUE_1,
                1.0);

            GenericFormulaHelper.SetOperationProperties(
                torqueRipple_rel_in,
                "%",
                true,
                PowerWizardColors.EFF,
                1.0);

            GenericFormulaHelper.SetOperationProperties(
                torqueRipple_abs_in,
                "Nm",
                true,
                PowerWizardColors.EFF,
                1.0);

            // The B-side ripple block repeats the A-side settings. On the derived side these
            // formulas are null.
            GenericFormulaHelper.SetOperationProperties(
                torqueRipple_mean_out,
                "Nm",
                false,
                PowerWizardColors.TORQUE_1,
                1.0);

            GenericFormulaHelper.SetOperationProperties(
                torqueRipple_max_out,
                "Nm",
                false,
                PowerWizardColors.TORQUE_1,
                1.0);

            GenericFormulaHelper.SetOperationProperties(
                torqueRipple_min_out,
                "Nm",
                false,
                PowerWizardColors.TORQUE_1,
                1.0);

            GenericFormulaHelper.SetOperationProperties(
                torqueRipple_rel_out,
                "%",
                true,
                PowerWizardColors.EFF,
                1.0);

            GenericFormulaHelper.SetOperationProperties(
                torqueRipple_abs_out,
                "Nm",
                true,
                PowerWizardColors.EFF,
                1.0);

            // Unblock settings of below formulas
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_mean_in?.RealTimeExpression);
            // Because of the null-conditional access, formulas that are null, such as the derived
            // side's ripple outputs, pass null to UnblockStorage.
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_max_in?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_min_in?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_mean_out?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_max_out?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_min_out?.RealTimeExpression);
            // The fluctuation formulas of both sides are unblocked as well. The average and
            // standard-deviation statistics are not in this list.
            FormulaSettingUnblocker.Instance.UnblockStorage(torque_in_fluctuation_mean?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(speed_in_fluctuation_mean?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(activePower_in_fluctuation_mean?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torque_out_fluctuation_mean?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(speed_out_fluctuation_mean?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(activePower_out_fluctuation_mean?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torque_in_fluctuation_stddev?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(speed_in_fluctuation_stddev?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(activePower_in_fluctuation_stddev?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torque_out_fluctuation_stddev?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(speed_out_fluctuation_stddev?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(activePower_out_fluctuation_stddev?.RealTimeExpression);
        }

        /// <see cref="MechanicalMeasurementMethod.CreateFormulas" />
        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(
            IPWFormulaDatabase database,
            IPWCycleProvider cycleProvider,
            Dictionary<string, Dictionary<string, string>> userDefinedFormulas,
            out IPWFormulaInput activePower,
            out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            // The channel kinds are read once, so the mainMeterChannel choice and the builder
            // dispatch below agree for the whole build.
            bool speedIsDigital = SpeedIsDigital;
            bool torqueIsDigital = TorqueIsDigital;

            // The helper collects every operation in order and is disposed of at the end of the
            // using block.
            using (var formulaHelper = new GenericFormulaHelper(database.FormulaFactory))
            {

                // Every output starts as null. The chosen builder assigns only what it produces,
                // so signals that do not exist in a mode, such as the instantaneous ones in the
                // all-analog build, stay null and are stored as null.
                IPWFormulaInput torqueRaw = null;
                IPWFormulaInput speedRaw = null;
                IPWFormulaInput angleRaw = null;
                IPWFormulaInput activePower_in = null;
                IPWFormulaInput torque_in = null;
                IPWFormulaInput speed_in = null;
                IPWFormulaInput torqueInst_in = null;
                IPWFormulaInput speedInst_in = null;
                IPWFormulaInput activePower_out = null;
                IPWFormulaInput torque_out = null;
                IPWFormulaInput speed_out = null;
                IPWFormulaInput torqueInst_out = null;
                IPWFormulaInput speedInst_out = null;
                IPWFormulaInput activePower_in_mean = null;
                IPWFormulaInput torque_in_mean = null;
                IPWFormulaInput speed_in_mean = null;
                IPWFormulaInput activePower_out_mean = null;
                IPWFormulaInput torque_out_mean = null;
                IPWFormulaInput speed_out_mean = null;
                IPWFormulaInput activePower_in_stddev = null;
                IPWFormulaInput torque_in_stddev = null;
                IPWFormulaInput speed_in_stddev = null;
                IPWFormulaInput activePower_out_stddev = null;
                IPWFormulaInput torque_out_stddev = null;
                IPWFormulaInput speed_out_stddev = null;
                IPWFormulaInput activePower_in_fluctuation_mean = null;
                IPWFormulaInput torque_in_fluctuation_mean = null;
                IPWFormulaInput speed_in_fluctuation_mean = null;
                IPWFormulaInput activePower_out_fluctuation_mean = null;
                IPWFormulaInput torque_out_fluctuation_mean = null;
                IPWFormulaInput speed_out_fluctuation_mean = null;
                IPWFormulaInput activePower_in_fluctuation_stddev = null;
                IPWFormulaInput torque_in_fluctuation_stddev = null;
                IPWFormulaInput speed_in_fluctuation_stddev = null;
                IPWFormulaInput activePower_out_fluctuation_stddev = null;
                IPWFormulaInput torque_out_fluctuation_stddev = null;
                IPWFormulaInput speed_out_fluctuation_stddev = null;
                IPWFormulaInput torqueRipple_mean_in = null;
                IPWFormulaInput torqueRipple_max_in = null;
                IPWFormulaInput torqueRipple_min_in = null;
                IPWFormulaInput torqueRipple_rel_in = null;
                IPWFormulaInput torqueRipple_abs_in = null;
                IPWFormulaInput torqueRipple_mean_out = null;
                IPWFormulaInput torqueRipple_max_out = null;
                IPWFormulaInput torqueRipple_min_out = null;
                IPWFormulaInput torqueRipple_rel_out = null;
                IPWFormulaInput torqueRipple_abs_out = null;
                IPWFormulaInput speedRatio = null;
                IPWFormulaInput efficiencyRatio = null;
                IPWFormulaInput torqueRatio = null;
                IPWFormulaInput instantaneousTimeConstant_alias = null;
                IPWFormulaInput cycle_detect_inst = null;
                IPWFormulaInput cycle_UseRTFDB_inst = null;
                IPWFormulaInput cycle_master_inst = null;

                // The separator marks the start of the gearbox block in the generated formula
                // text; a matching separator follows after the builders.
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);


                // Cycle Provider
                IReadOnlyList<IPWFormulaOperation> formulas_cycle = null;
                IPWFormulaInput cycleInput = null;
                IPWFormulaInput activeCondition = null;
                IPWFormulaInput cycleFreq = null;

                // The cycle provider is fed the first torque channel, digital or analog depending
                // on torqueIsDigital, so torque defines the cycles that every cycle-based signal
                // uses.
                IPWFormulaInput mainMeterChannel = torqueIsDigital ?
                    ConfigSetup.GetChannelFormulaInputs(PWChannelType.TorqueChannel_Digital)[0] :
                    ConfigSetup.GetChannelFormulaInputs(PWChannelType.TorqueChannel)[0];
                // With no cycle provider the call is skipped, and cycleInput, formulas_cycle,
                // activeCondition and cycleFreq keep their initial null values.
                cycleInput = cycleProvider?.GenerateFormulas(database, mainMeterChannel, out formulas_cycle, out activeCondition, out cycleFreq);

                // Always add cycle provider formulas first
                formulaHelper.AddOperations(formulas_cycle);

                // The local functions capture the locals above, so the builders' out arguments
                // assign those locals directly. Each function covers one combination of digital
                // and analog torque and speed.
                void AssignVariablesAllDigital()
                {
                    CreateFormulasAllDigital(
                        formulaHelper,
                        cycleInput,
                        out torqueRaw,
                        out angleRaw,
                        out activePower_in,
                        out torque_in,
                        out speed_in,
                        out torqueInst_in,
                        out speedInst_in,
                        out activePower_out,
                        out torque_out,
                        out speed_out,
                        out torqueInst_out,
                        out speedInst_out,
                        out activePower_in_mean,
                        out torque_in_mean,
                        out speed_in_mean,
                        out activePower_out_mean,
                        out torque_out_mean,
                        out speed_out_mean,
                        out activePower_in_stddev,
                        out torque_in_stddev,
                        out speed_in_stddev,
                        out activePower_out_stddev,
                        out torque_out_stddev,
                        out speed_out_stddev,
                        out activePower_in_fluctuation_mean,
                        out torque_in_fluctuation_mean,
                        out speed_in_fluctuation_mean,
                        out activePower_out_fluctuation_mean,
                        out torque_out_fluctuation_mean,
                        out speed_out_fluctuation_mean,
                        out activePower_in_fluctuation_stddev,
                        out torque_in_fluctuation_stddev,
                        out speed_in_fluctuation_stddev,
                        out activePower_out_fluctuation_stddev,
                        out torque_out_fluctuation_stddev,
                        out speed_out_fluctuation_stddev,
                        out torqueRipple_mean_in,
                        out torqueRipple_max_in,
                        out torqueRipple_min_in,
                        out torqueRipple_rel_in,
                        out torqueRipple_abs_in,
                        out torqueRipple_mean_out,
                        out torqueRipple_max_out,
                        out torqueRipple_min_out,
                        out torqueRipple_rel_out,
                        out torqueRipple_abs_out,
                        out speedRatio,
                        out efficiencyRatio,
                        out torqueRatio,
                        out instantaneousTimeConstant_alias,
                        out cycle_detect_inst,
                        out cycle_UseRTFDB_inst,
                        out cycle_master_inst);
                }

                // The all-analog builder produces no instantaneous signals, no angle alias and no
                // cycle master, so those locals stay null.
                void AssignVariablesAllAnalog()
                {
                    CreateFormulasAllAnalog(
                        formulaHelper,
                        cycleInput,
                        out torqueRaw,
                        out speedRaw,
                        out activePower_in,
                        out torque_in,
                        out speed_in,
                        out activePower_out,
                        out torque_out,
                        out speed_out,
                        out activePower_in_mean,
                        out torque_in_mean,
                        out speed_in_mean,
                        out activePower_out_mean,
                        out torque_out_mean,
                        out speed_out_mean,
                        out activePower_in_stddev,
                        out torque_in_stddev,
                        out speed_in_stddev,
                        out activePower_out_stddev,
                        out torque_out_stddev,
                        out speed_out_stddev,
                        out activePower_in_fluctuation_mean,
                        out torque_in_fluctuation_mean,
                        out speed_in_fluctuation_mean,
                        out activePower_out_fluctuation_mean,
                        out torque_out_fluctuation_mean,
                        out speed_out_fluctuation_mean,
                        out activePower_in_fluctuation_stddev,
                        out torque_in_fluctuation_stddev,
                        out speed_in_fluctuation_stddev,
                        out activePower_out_fluctuation_stddev,
                        out torque_out_fluctuation_stddev,
                        out speed_out_fluctuation_stddev,
                        out torqueRipple_mean_in,
                        out torqueRipple_max_in,
                        out torqueRipple_min_in,
                        out torqueRipple_rel_in,
                        out torqueRipple_abs_in,
                        out torqueRipple_mean_out,
                        out torqueRipple_max_out,
                        out torqueRipple_min_out,
                        out torqueRipple_rel_out,
                        out torqueRipple_abs_out,
                        out speedRatio,
                        out efficiencyRatio,
                        out torqueRatio);
                }

                // Digital torque with analog speed produces instantaneous torque on both sides but
                // no instantaneous speed.
                void AssignVariablesDigitalTorqueAnalogSpeed()
                {
                    CreateFormulasDigitalTorqueAnalogSpeed(
                        formulaHelper,
                        cycleInput,
                        out torqueRaw,
                        out speedRaw,
                        out activePower_in,
                        out torque_in,
                        out speed_in,
                        out torqueInst_in,
                        out activePower_out,
                        out torque_out,
                        out speed_out,
                        out torqueInst_out,
                        out activePower_in_mean,
                        out torque_in_mean,
                        out speed_in_mean,
                        out activePower_out_mean,
                        out torque_out_mean,
                        out speed_out_mean,
                        out activePower_in_stddev,
                        out torque_in_stddev,
                        out speed_in_stddev,
                        out activePower_out_stddev,
                        out torque_out_stddev,
                        out speed_out_stddev,
                        out activePower_in_fluctuation_mean,
                        out torque_in_fluctuation_mean,
                        out speed_in_fluctuation_mean,
                        out activePower_out_fluctuation_mean,
                        out torque_out_fluctuation_mean,
                        out speed_out_fluctuation_mean,
                        out activePower_in_fluctuation_stddev,
                        out torque_in_fluctuation_stddev,
                        out speed_in_fluctuation_stddev,
                        out activePower_out_fluctuation_stddev,
                        out torque_out_fluctuation_stddev,
                        out speed_out_fluctuation_stddev,
                        out torqueRipple_mean_in,
                        out torqueRipple_max_in,
                        out torqueRipple_min_in,
                        out torqueRipple_rel_in,
                        out torqueRipple_abs_in,
                        out torqueRipple_mean_out,
                        out torqueRipple_max_out,
                        out torqueRipple_min_out,
                        out torqueRipple_rel_out,
                        out torqueRipple_abs_out,
                        out speedRatio,
                        out efficiencyRatio,
                        out torqueRatio,
                        out instantaneousTimeConstant_alias,
                        out cycle_detect_inst,
                        out cycle_UseRTFDB_inst,
                        out cycle_master_inst);
                }

                // Analog torque with digital speed produces instantaneous speed on both sides, and
                // returns the y_mech alias in angleRaw instead of speedRaw.
                void AssignVariablesAnalogTorqueDigitalSpeed()
                {
                    CreateFormulasAnalogTorqueDigitalSpeed(
                        formulaHelper,
                        cycleInput,
                        out torqueRaw,
                        out angleRaw,
                        out activePower_in,
                        out torque_in,
                        out speed_in,
                        out speedInst_in,
                        out activePower_out,
                        out torque_out,
                        out speed_out,
                        out speedInst_out,
                        out activePower_in_mean,
                        out torque_in_mean,
                        out speed_in_mean,
                        out activePower_out_mean,
                        out torque_out_mean,
                        out speed_out_mean,
                        out activePower_in_stddev,
                        out torque_in_stddev,
                        out speed_in_stddev,
                        out activePower_out_stddev,
                        out torque_out_stddev,
                        out speed_out_stddev,
                        out activePower_in_fluctuation_mean,
                        out torque_in_fluctuation_mean,
                        out speed_in_fluctuation_mean,
                        out activePower_out_fluctuation_mean,
                        out torque_out_fluctuation_mean,
                        out speed_out_fluctuation_mean,
                        out activePower_in_fluctuation_stddev,
                        out torque_in_fluctuation_stddev,
                        out speed_in_fluctuation_stddev,
                        out activePower_out_fluctuation_stddev,
                        out torque_out_fluctuation_stddev,
                        out speed_out_fluctuation_stddev,
                        out torqueRipple_mean_in,
                        out torqueRipple_max_in,
                        out torqueRipple_min_in,
                        out torqueRipple_rel_in,
                        out torqueRipple_abs_in,
                        out torqueRipple_mean_out,
                        out torqueRipple_max_out,
                        out torqueRipple_min_out,
                        out torqueRipple_rel_out,
                        out torqueRipple_abs_out,
                        out speedRatio,
                        out efficiencyRatio,
                        out torqueRatio,
                        out instantaneousTimeConstant_alias,
                        out cycle_detect_inst,
                        out cycle_UseRTFDB_inst,
                        out cycle_master_inst);
                }

                // The four branches cover every combination; the final else is analog torque with
                // digital speed.
                if (speedIsDigital && torqueIsDigital)
                {
                    AssignVariablesAllDigital();
                }
                else if (!speedIsDigital && !torqueIsDigital)
                {
                    AssignVariablesAllAnalog();
                }
                else if (!speedIsDigital && torqueIsDigital)
                {
                    AssignVariablesDigitalTorqueAnalogSpeed();
                }
                else
                {
                    AssignVariablesAnalogTorqueDigitalSpeed();
                }

                // The closing separator comes after all side builders, so the whole gearbox block
                // sits between the two separators.
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // The B side is always exposed as the method's main power, torque and speed,
                // whether B was measured or derived.
                var localActivePower = activePower_out;
                activePower = localActivePower;
                var localTorque = torque_out;
                var localSpeed = speed_out;

                // StoreFormula is called once per field with the local value from this build,
                // including the locals the chosen builder left null.
                StoreFormula(ref _torqueRaw, torqueRaw, formulaHelper);
                StoreFormula(ref _speedRaw, speedRaw, formulaHelper);
                StoreFormula(ref _angle, angleRaw, formulaHelper);
                StoreFormula(ref _torque_in, torque_in, formulaHelper);
                StoreFormula(ref _speed_in, speed_in, formulaHelper);
                StoreFormula(ref _torqueInst_in, torqueInst_in, formulaHelper);
                StoreFormula(ref _speedInst_in, speedInst_in, formulaHelper);
                StoreFormula(ref _activePower_in, activePower_in, formulaHelper);
                StoreFormula(ref _torque_out, torque_out, formulaHelper);
                StoreFormula(ref _speed_out, speed_out, formulaHelper);
                StoreFormula(ref _torqueInst_out, torqueInst_out, formulaHelper);
                StoreFormula(ref _speedInst_out, speedInst_out, formulaHelper);
                StoreFormula(ref _activePower_out, activePower_out, formulaHelper);
                StoreFormula(ref _torque_in_mean, torque_in_mean, formulaHelper);
                StoreFormula(ref _speed_in_mean, speed_in_mean, formulaHelper);
                StoreFormula(ref _activePower_in_mean, activePower_in_mean, formulaHelper);
                StoreFormula(ref _torque_out_mean, torque_out_mean, formulaHelper);
                StoreFormula(ref _speed_out_mean, speed_out_mean, formulaHelper);
                StoreFormula(ref _activePower_out_mean, activePower_out_mean, formulaHelper);
                StoreFormula(ref _torque_in_stddev, torque_in_stddev, formulaHelper);
                StoreFormula(ref _speed_in_stddev, speed_in_stddev, formulaHelper);
                StoreFormula(ref _activePower_in_stddev, activePower_in_stddev, formulaHelper);
                StoreFormula(ref _torque_out_stddev, torque_out_stddev, formulaHelper);
                StoreFormula(ref _speed_out_stddev, speed_out_stddev, formulaHelper);
                StoreFormula(ref _activePower_out_stddev, activePower_out_stddev, formulaHelper);
                StoreFormula(ref _torque_in_fluctuation_mean, torque_in_fluctuation_mean, formulaHelper);
                StoreFormula(ref _speed_in_fluctuation_mean, speed_in_fluctuation_mean, formulaHelper);
                StoreFormula(ref _activePower_in_fluctuation_mean, activePower_in_fluctuation_mean, formulaHelper);
                StoreFormula(ref _torque_out_fluctuation_mean, torque_out_fluctuation_mean, formulaHelper);
                StoreFormula(ref _speed_out_fluctuation_mean, speed_out_fluctuation_mean, formulaHelper);
                StoreFormula(ref _activePower_out_fluctuation_mean, activePower_out_fluctuation_mean, formulaHelper);
                StoreFormula(ref _torque_in_fluctuation_stddev, torque_in_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _speed_in_fluctuation_stddev, speed_in_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _activePower_in_fluctuation_stddev, activePower_in_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _torque_out_fluctuation_stddev, torque_out_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _speed_out_fluctuation_stddev, speed_out_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _activePower_out_fluctuation_stddev, activePower_out_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _torqueRipple_mean_in, torqueRipple_mean_in, formulaHelper);
                StoreFormula(ref _torqueRipple_max_in, torqueRipple_max_in, formulaHelper);
                StoreFormula(ref _torqueRipple_min_in, torqueRipple_min_in, formulaHelper);
                StoreFormula(ref _torqueRipple_rel_in, torqueRipple_rel_in, formulaHelper);
                StoreFormula(ref _torqueRipple_abs_in, torqueRipple_abs_in, formulaHelper);
                StoreFormula(ref _torqueRipple_mean_out, torqueRipple_mean_out, formulaHelper);
                StoreFormula(ref _torqueRipple_max_out, torqueRipple_max_out, formulaHelper);
                StoreFormula(ref _torqueRipple_min_out, torqueRipple_min_out, formulaHelper);
                StoreFormula(ref _torqueRipple_rel_out, torqueRipple_rel_out, formulaHelper);
                StoreFormula(ref _torqueRipple_abs_out, torqueRipple_abs_out, formulaHelper);
                // The base fields for power, speed and torque are bound to the B-side signals
                // here.
                StoreFormula(ref _power_mech, localActivePower, formulaHelper);
                StoreFormula(ref _speed, localSpeed, formulaHelper);
                StoreFormula(ref _torque, localTorque, formulaHelper);
                // _cycleFreq comes from the cycle provider and is read later by
                // CreatePowerMUDataProviders.
                StoreFormula(ref _cycleFreq, cycleFreq, formulaHelper);
                StoreFormula(ref _speedRatio, speedRatio, formulaHelper);
                StoreFormula(ref _efficiencyRatio, efficiencyRatio, formulaHelper);
                StoreFormula(ref _torqueRatio, torqueRatio, formulaHelper);
                StoreFormula(ref _instantaneousTimeConstant_alias, instantaneousTimeConstant_alias, formulaHelper);
                StoreFormula(ref _cycle_detect_inst, cycle_detect_inst, formulaHelper);
                StoreFormula(ref _cycle_UseRTFDB_inst, cycle_UseRTFDB_inst, formulaHelper);
                StoreFormula(ref _cycle_master_inst, cycle_master_inst, formulaHelper);

                // The properties are applied to the fresh locals right after they are stored,
                // using the current settings. A new build therefore starts with the right factors
                // without waiting for UpdateOperationPropertiesRTFDB. If ConfigSetup is not
                // mechanical, the as-cast gives null and the method returns at once.
                UpdateOperationPropertiesTorqueSpeed(
                    ConfigSetup as IPWMechanicalConfigSetup,
                    SpeedIsDigital,
                    SpeedSpan,
                    SpeedRatio,
                    EfficiencyRatio,
                    MeasureAtA,
                    speedRatio,
                    efficiencyRatio,
                    torqueRatio,
                    torqueRaw,
                    speedRaw,
                    angleRaw,
                    torque_in,
                    speed_in,
                    torqueInst_in,
                    speedInst_in,
                    activePower_in,
                    torque_out,
                    speed_out,
                    torqueInst_out,
                    speedInst_out,
                    activePower_out,
                    torque_in_mean,
                    speed_in_mean,
                    activePower_in_mean,
                    torque_out_mean,
                    speed_out_mean,
                    activePower_out_mean,
                    torque_in_stddev,
                    speed_in_stddev,
                    activePower_in_stddev,
                    torque_out_stddev,
                    speed_out_stddev,
                    activePower_out_stddev,
                    torque_in_fluctuation_mean,
                    speed_in_fluctuation_mean,
                    activePower_in_fluctuation_mean,
                    torque_out_fluctuation_mean,
                    speed_out_fluctuation_mean,
                    activePower_out_fluctuation_mean,
                    torque_in_fluctuation_stddev,
                    speed_in_fluctuation_stddev,
                    activePower_in_fluctuation_stddev,
                    torque_out_fluctuation_stddev,
                    speed_out_fluctuation_stddev,
                    activePower_out_fluctuation_stddev,
                    torqueRipple_mean_in,
                    torqueRipple_max_in,
                    torqueRipple_min_in,
                    torqueRipple_rel_in,
                    torqueRipple_abs_in,
                    torqueRipple_mean_out,
                    torqueRipple_max_out,
                    torqueRipple_min_out,
                    torqueRipple_rel_out,
                    torqueRipple_abs_out);

                // The base update receives the B-side power, speed and torque, the
                // instantaneous-time-constant alias and the three cycle instants. Twelve slots in
                // between receive null.
                UpdateOperationProperties(
                    ConfigSetup as IPWMechanicalConfigSetup,
                    localActivePower,
                    localSpeed,
                    localTorque,
                    instantaneousTimeConstant_alias,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    cycle_detect_inst,
                    cycle_UseRTFDB_inst,
                    cycle_master_inst);

                // The exposed B-side signals are marked as the method's power, torque and speed.
                // The master instant is marked only when a cycle master exists, which is in any
                // build with a digital channel.
                localActivePower.SignalType = PWSignalType.P_Mech;
                localTorque.SignalType = PWSignalType.TorqueChannel;
                localSpeed.SignalType = PWSignalType.SpeedChannel;
                if (cycle_master_inst != null)
                    cycle_master_inst.SignalType = PWSignalType.Master;

                // Deployment comes after all properties and signal types are set. It publishes
                // every collected operation under this method's Identifier together with the
                // user-defined formulas.
                database.DeployRegion(
                    Identifier,
                    formulaHelper.Operations,
                    userDefinedFormulas,
                    false);

                // Two main-meter choices are offered. info0 bundles the A-side torque, speed and
                // power, and info1 the B-side ones, both with the shared cycle frequency.
                var configSetupInfos = new List<IPWMainMeterConfigSetupInfo>();

                MainMeterConfigSetupInfo info0 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.TorqueAndSpeed);
                info0.AddDataProvider(torque_in as IPWDataProvider);
                info0.AddDataProvider(speed_in as IPWDataProvider);
                info0.AddDataProvider(activePower_in as IPWDataProvider);
                info0.AddDataProvider(cycleFreq as IPWDataProvider);

                MainMeterConfigSetupInfo info1 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.SpeedAndPower);
                info1.AddDataProvider(torque_out as IPWDataProvider);
                info1.AddDataProvider(speed_out as IPWDataProvider);
                info1.AddDataProvider(activePower_out as IPWDataProvider);
                info1.AddDataProvider(cycleFreq as IPWDataProvider);

                configSetupInfos?.Add(info0);
                configSetupInfos?.Add(info1);

                possibleMainMeterConfigSetupInfos = configSetupInfos;

                // The operations are copied into a new list before the using block disposes of the
                // helper.
                return new List<IPWFormulaOperation>(formulaHelper.Operations);
            }
        }

        /// <summary>
        /// Handles digital torque and digital speed. A cycle master is created from the digital
        /// torque channel, the measured side is built by CreateFormulasDigitalTorqueAndSpeed, and
        /// the derived side is then computed from it, including both instantaneous signals.
        /// </summary>
        private void CreateFormulasAllDigital(
            GenericFormulaHelper formulaHelper,
            IPWFormulaInput cycleInput,
            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput angleRaw,
            out IPWFormulaInput activePower_in,
            out IPWFormulaInput torque_in,
            out IPWFormulaInput speed_in,
            out IPWFormulaInput torqueInst_in,
            out IPWFormulaInput speedInst_in,
            out IPWFormulaInput activePower_out,
            out IPWFormulaInput torque_out,
            out IPWFormulaInput speed_out,
            out IPWFormulaInput torqueInst_out,
            out IPWFormulaInput speedInst_out,
            out IPWFormulaInput activePower_in_mean,
            out IPWFormulaInput torque_in_mean,
            out IPWFormulaInput speed_in_mean,
            out IPWFormulaInput activePower_out_mean,
            out IPWFormulaInput torque_out_mean,
            out IPWFormulaInput speed_out_mean,
            out IPWFormulaInput activePower_in_stddev,
            out IPWFormulaInput torque_in_stddev,
            out IPWFormulaInput speed_in_stddev,
            out IPWFormulaInput activePower_out_stddev,
            out IPWFormulaInput torque_out_stddev,
            out IPWFormulaInput speed_out_stddev,
            out IPWFormulaInput activePower_in_fluctuation_mean,
            out IPWFormulaInput torque_in_fluctuation_mean,
            out IPWFormulaInput speed_in_fluctuation_mean,
            out IPWFormulaInput activePower_out_fluctuation_mean,
            out IPWFormulaInput torque_out_fluctuation_mean,
            out IPWFormulaInput speed_out_fluctuation_mean,
            out IPWFormulaInput activePower_in_fluctuation_stddev,
            out IPWFormulaInput torque_in_fluctuation_stddev,
            out IPWFormulaInput speed_in_fluctuation_stddev,
            out IPWFormulaInput activePower_out_fluctuation_stddev,
            out IPWFormulaInput torque_out_fluctuation_stddev,
            out IPWFormulaInput speed_out_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean_in,
            out IPWFormulaInput torqueRipple_max_in,
            out IPWFormulaInput torqueRipple_min_in,
            out IPWFormulaInput torqueRipple_rel_in,
            out IPWFormulaInput torqueRipple_abs_in,
            out IPWFormulaInput torqueRipple_mean_out,
            out IPWFormulaInput torqueRipple_max_out,
            out IPWFormulaInput torqueRipple_min_out,
            out IPWFormulaInput torqueRipple_rel_out,
            out IPWFormulaInput torqueRipple_abs_out,
            out IPWFormulaInput speedRatio,
            out IPWFormulaInput efficiencyRatio,
            out IPWFormulaInput torqueRatio,
            out IPWFormulaInput instantaneousTimeConstant_alias,
            out IPWFormulaInput cycle_detect_inst,
            out IPWFormulaInput cycle_UseRTFDB_inst,
            out IPWFormulaInput cycle_master_inst)
        {
            // Both sources are the first entries of their channel lists, cast to IPWFormulaInput.
            // An entry of another type makes the cast throw.
            IPWFormulaInput torqueDigitalSource = (IPWFormulaInput)ConfigSetup.GetChannelFormulaInputs(PWChannelType.TorqueChannel_Digital)[0];
            IPWFormulaInput speedDigitalSource = (IPWFormulaInput)ConfigSetup.GetChannelFormulaInputs(PWChannelType.SpeedChannel_Digital)[0];

            // The cycle master must exist before the side builder runs, because the instantaneous
            // torque and speed are computed over cycle_master_inst.
            CreateInstantaneousCycleMaster(
                formulaHelper,
                torqueDigitalSource,
                out instantaneousTimeConstant_alias,
                out cycle_detect_inst,
                out cycle_UseRTFDB_inst,
                out cycle_master_inst);

            // When A is measured, A_side comes from the channels and B_side is derived by
            // multiplying by the ratios. Otherwise B_side comes from the channels and A_side is
            // derived by dividing.
            if (MeasureAtA)
            {
                // The y_mech speed alias comes back in the angleRaw slot.
                CreateFormulasDigitalTorqueAndSpeed(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "A_side",
                    cycleInput,
                    cycle_master_inst,
                    torqueDigitalSource,
                    speedDigitalSource,
                    out activePower_in,
                    out torque_in,
                    out speed_in,
                    out torqueRaw,
                    out angleRaw,
                    out torqueInst_in,
                    out speedInst_in,
                    out activePower_in_mean,
                    out torque_in_mean,
                    out speed_in_mean,
                    out activePower_in_stddev,
                    out torque_in_stddev,
                    out speed_in_stddev,
                    out activePower_in_fluctuation_mean,
                    out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev,
                    out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev,
                    out torqueRipple_mean_in,
                    out torqueRipple_max_in,
                    out torqueRipple_min_in,
                    out torqueRipple_rel_in,
                    out torqueRipple_abs_in);

                // The derived side needs the measured outputs, so this call must follow the
                // measured builder. Both instantaneous sources are passed on.
                CreateFormulas_Output(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "B_side",
                    cycleInput,
                    torque_in,
                    speed_in,
                    torqueInst_in,
                    speedInst_in,
                    out activePower_out,
                    out torque_out,
                    out speed_out,
                    out torqueInst_out,
                    out speedInst_out,
                    out activePower_out_mean,
                    out torque_out_mean,
                    out speed_out_mean,
                    out activePower_out_stddev,
                    out torque_out_stddev,
                    out speed_out_stddev,
                    out activePower_out_fluctuation_mean,
                    out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev,
                    out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev,
                    out torqueRipple_mean_out,
                    out torqueRipple_max_out,
                    out torqueRipple_min_out,
                    out torqueRipple_rel_out,
                    out torqueRipple_abs_out,
                    out speedRatio,
                    out efficiencyRatio,
                    out torqueRatio);
            }
            else
            {
                // When B is measured, the same builder runs with the B_side prefix and fills the
                // _out outputs.
                CreateFormulasDigitalTorqueAndSpeed(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "B_side",
                    cycleInput,
                    cycle_master_inst,
                    torqueDigitalSource,
                    speedDigitalSource,
                    out activePower_out,
                    out torque_out,
                    out speed_out,
                    out torqueRaw,
                    out angleRaw,
                    out torqueInst_out,
                    out speedInst_out,
                    out activePower_out_mean,
                    out torque_out_mean,
                    out speed_out_mean,
                    out activePower_out_stddev,
                    out torque_out_stddev,
                    out speed_out_stddev,
                    out activePower_out_fluctuation_mean,
                    out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev,
                    out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev,
                    out torqueRipple_mean_out,
                    out torqueRipple_max_out,
                    out torqueRipple_min_out,
                    out torqueRipple_rel_out,
                    out torqueRipple_abs_out);

                // The A side is then computed by CreateFormulas_Input, which divides by the ratios
                // instead of multiplying.
                CreateFormulas_Input(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "A_side",
                    cycleInput,
                    torque_out,
                    speed_out,
                    torqueInst_out,
                    speedInst_out,
                    out activePower_in,
                    out torque_in,
                    out speed_in,
                    out torqueInst_in,
                    out speedInst_in,
                    out activePower_in_mean,
                    out torque_in_mean,
                    out speed_in_mean,
                    out activePower_in_stddev,
                    out torque_in_stddev,
                    out speed_in_stddev,
                    out activePower_in_fluctuation_mean,
                    out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev,
                    out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev,
                    out torqueRipple_mean_in,
                    out torqueRipple_max_in,
                    out torqueRipple_min_in,
                    out torqueRipple_rel_in,
                    out torqueRipple_abs_in,
                    out speedRatio,
                    out efficiencyRatio,
                    out torqueRatio);
            }
        }

        /// <summary>
        /// Handles analog torque and analog speed. No cycle master is created, and the derived
        /// builder receives null instantaneous sources.
        /// </summary>
        private void CreateFormulasAllAnalog(
            GenericFormulaHelper formulaHelper,
            IPWFormulaInput cycleInput,
            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput speedRaw,
            out IPWFormulaInput activePower_in,
            out IPWFormulaInput torque_in,
            out IPWFormulaInput speed_in,
            out IPWFormulaInput activePower_out,
            out IPWFormulaInput torque_out,
            out IPWFormulaInput speed_out,
            out IPWFormulaInput activePower_in_mean,
            out IPWFormulaInput torque_in_mean,
            out IPWFormulaInput speed_in_mean,
            out IPWFormulaInput activePower_out_mean,
            out IPWFormulaInput torque_out_mean,
            out IPWFormulaInput speed_out_mean,
            out IPWFormulaInput activePower_in_stddev,
            out IPWFormulaInput torque_in_stddev,
            out IPWFormulaInput speed_in_stddev,
            out IPWFormulaInput activePower_out_stddev,
            out IPWFormulaInput torque_out_stddev,
            out IPWFormulaInput speed_out_stddev,
            out IPWFormulaInput activePower_in_fluctuation_mean,
            out IPWFormulaInput torque_in_fluctuation_mean,
            out IPWFormulaInput speed_in_fluctuation_mean,
            out IPWFormulaInput activePower_out_fluctuation_mean,
            out IPWFormulaInput torque_out_fluctuation_mean,
            out IPWFormulaInput speed_out_fluctuation_mean,
            out IPWFormulaInput activePower_in_fluctuation_stddev,
            out IPWFormulaInput torque_in_fluctuation_stddev,
            out IPWFormulaInput speed_in_fluctuation_stddev,
            out IPWFormulaInput activePower_out_fluctuation_stddev,
            out IPWFormulaInput torque_out_fluctuation_stddev,
            out IPWFormulaInput speed_out_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean_in,
            out IPWFormulaInput torqueRipple_max_in,
            out IPWFormulaInput torqueRipple_min_in,
            out IPWFormulaInput torqueRipple_rel_in,
            out IPWFormulaInput torqueRipple_abs_in,
            out IPWFormulaInput torqueRipple_mean_out,
            out IPWFormulaInput torqueRipple_max_out,
            out IPWFormulaInput torqueRipple_min_out,
            out IPWFormulaInput torqueRipple_rel_out,
            out IPWFormulaInput torqueRipple_abs_out,
            out IPWFormulaInput speedRatio,
            out IPWFormulaInput efficiencyRatio,
            out IPWFormulaInput torqueRatio)
        {
            // The sources are the first analog torque and analog speed entries, cast to
            // IPWFormulaInput.
            IPWFormulaInput torqueChannel = (IPWFormulaInput)ConfigSetup.GetChannelFormulaInputs(PWChannelType.TorqueChannel)[0];
            IPWFormulaInput speedChannel = (IPWFormulaInput)ConfigSetup.GetChannelFormulaInputs(PWChannelType.SpeedChannel)[0];

            if (MeasureAtA)
            {
                // The measured A side gets per-cycle means of the raw analog channels plus torque
                // ripple.
                CreateFormulasAnalogTorqueAndSpeed(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "A_side",
                    cycleInput,
                    torqueChannel,
                    speedChannel,
                    out activePower_in,
                    out torque_in,
                    out speed_in,
                    out torqueRaw,
                    out speedRaw,
                    out activePower_in_mean,
                    out torque_in_mean,
                    out speed_in_mean,
                    out activePower_in_stddev,
                    out torque_in_stddev,
                    out speed_in_stddev,
                    out activePower_in_fluctuation_mean,
                    out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev,
                    out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev,
                    out torqueRipple_mean_in,
                    out torqueRipple_max_in,
                    out torqueRipple_min_in,
                    out torqueRipple_rel_in,
                    out torqueRipple_abs_in);

                // Passing null for both instantaneous sources means no M_inst or n_inst formulas
                // are generated. The null instantaneous outputs are discarded through out var.
                CreateFormulas_Output(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "B_side",
                    cycleInput,
                    torque_in,
                    speed_in,
                    null,
                    null,
                    out activePower_out,
                    out torque_out,
                    out speed_out,
                    out var torqueInst_out,
                    out var speedInst_out,
                    out activePower_out_mean,
                    out torque_out_mean,
                    out speed_out_mean,
                    out activePower_out_stddev,
                    out torque_out_stddev,
                    out speed_out_stddev,
                    out activePower_out_fluctuation_mean,
                    out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev,
                    out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev,
                    out torqueRipple_mean_out,
                    out torqueRipple_max_out,
                    out torqueRipple_min_out,
                    out torqueRipple_rel_out,
                    out torqueRipple_abs_out,
                    out speedRatio,
                    out efficiencyRatio,
                    out torqueRatio);
            }
            else
            {
                // When B is measured, the analog builder fills the _out outputs with the B_side
                // prefix.
                CreateFormulasAnalogTorqueAndSpeed(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "B_side",
                    cycleInput,
                    torqueChannel,
                    speedChannel,
                    out activePower_out,
                    out torque_out,
                    out speed_out,
                    out torqueRaw,
                    out speedRaw,
                    out activePower_out_mean,
                    out torque_out_mean,
                    out speed_out_mean,
                    out activePower_out_stddev,
                    out torque_out_stddev,
                    out speed_out_stddev,
                    out activePower_out_fluctuation_mean,
                    out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev,
                    out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev,
                    out torqueRipple_mean_out,
                    out torqueRipple_max_out,
                    out torqueRipple_min_out,
                    out torqueRipple_rel_out,
                    out torqueRipple_abs_out);

                // The A side is derived by division, again without instantaneous sources.
                CreateFormulas_Input(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "A_side",
                    cycleInput,
                    torque_out,
                    speed_out,
                    null,
                    null,
                    out activePower_in,
                    out torque_in,
                    out speed_in,
                    out var torqueInst_in,
                    out var speedInst_in,
                    out activePower_in_mean,
                    out torque_in_mean,
                    out speed_in_mean,
                    out activePower_in_stddev,
                    out torque_in_stddev,
                    out speed_in_stddev,
                    out activePower_in_fluctuation_mean,
                    out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev,
                    out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev,
                    out torqueRipple_mean_in,
                    out torqueRipple_max_in,
                    out torqueRipple_min_in,
                    out torqueRipple_rel_in,
                    out torqueRipple_abs_in,
                    out speedRatio,
                    out efficiencyRatio,
                    out torqueRatio);
            }
        }

        /// <summary>
        /// Handles digital torque with analog speed. Instantaneous torque exists on both sides and
        /// instantaneous speed on neither.
        /// </summary>
        private void CreateFormulasDigitalTorqueAnalogSpeed(
            GenericFormulaHelper formulaHelper,
            IPWFormulaInput cycleInput,
            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput speedRaw,
            out IPWFormulaInput activePower_in,
            out IPWFormulaInput torque_in,
            out IPWFormulaInput speed_in,
            out IPWFormulaInput torqueInst_in,
            out IPWFormulaInput activePower_out,
            out IPWFormulaInput torque_out,
            out IPWFormulaInput speed_out,
            out IPWFormulaInput torqueInst_out,
            out IPWFormulaInput activePower_in_mean,
            out IPWFormulaInput torque_in_mean,
            out IPWFormulaInput speed_in_mean,
            out IPWFormulaInput activePower_out_mean,
            out IPWFormulaInput torque_out_mean,
            out IPWFormulaInput speed_out_mean,
            out IPWFormulaInput activePower_in_stddev,
            out IPWFormulaInput torque_in_stddev,
            out IPWFormulaInput speed_in_stddev,
            out IPWFormulaInput activePower_out_stddev,
            out IPWFormulaInput torque_out_stddev,
            out IPWFormulaInput speed_out_stddev,
            out IPWFormulaInput activePower_in_fluctuation_mean,
            out IPWFormulaInput torque_in_fluctuation_mean,
            out IPWFormulaInput speed_in_fluctuation_mean,
            out IPWFormulaInput activePower_out_fluctuation_mean,
            out IPWFormulaInput torque_out_fluctuation_mean,
            out IPWFormulaInput speed_out_fluctuation_mean,
            out IPWFormulaInput activePower_in_fluctuation_stddev,
            out IPWFormulaInput torque_in_fluctuation_stddev,
            out IPWFormulaInput speed_in_fluctuation_stddev,
            out IPWFormulaInput activePower_out_fluctuation_stddev,
            out IPWFormulaInput torque_out_fluctuation_stddev,
            out IPWFormulaInput speed_out_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean_in,
            out IPWFormulaInput torqueRipple_max_in,
            out IPWFormulaInput torqueRipple_min_in,
            out IPWFormulaInput torqueRipple_rel_in,
            out IPWFormulaInput torqueRipple_abs_in,
            out IPWFormulaInput torqueRipple_mean_out,
            out IPWFormulaInput torqueRipple_max_out,
            out IPWFormulaInput torqueRipple_min_out,
            out IPWFormulaInput torqueRipple_rel_out,
            out IPWFormulaInput torqueRipple_abs_out,
            out IPWFormulaInput speedRatio,
            out IPWFormulaInput efficiencyRatio,
            out IPWFormulaInput torqueRatio,
            out IPWFormulaInput instantaneousTimeConstant_alias,
            out IPWFormulaInput cycle_detect_inst,
            out IPWFormulaInput cycle_UseRTFDB_inst,
            out IPWFormulaInput cycle_master_inst)
        {
            // The digital torque channel also becomes the cycle master source below.
            IPWFormulaInput torqueDigitalSource = (IPWFormulaInput)ConfigSetup.GetChannelFormulaInputs(PWChannelType.TorqueChannel_Digital)[0];
            IPWFormulaInput speedAnalogSource = (IPWFormulaInput)ConfigSetup.GetChannelFormulaInputs(PWChannelType.SpeedChannel)[0];

            // The cycle master is created from the digital torque source before either side is
            // built.
            CreateInstantaneousCycleMaster(
                formulaHelper,
                torqueDigitalSource,
                out instantaneousTimeConstant_alias,
                out cycle_detect_inst,
                out cycle_UseRTFDB_inst,
                out cycle_master_inst);

            // The same side split as in the other builds: the measured side comes from channels
            // and the other side is derived.
            if (MeasureAtA)
            {
                CreateFormulasDigitalTorqueAnalogSpeed(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "A_side",
                    cycleInput,
                    cycle_master_inst,
                    torqueDigitalSource,
                    speedAnalogSource,
                    out activePower_in,
                    out torque_in,
                    out speed_in,
                    out torqueRaw,
                    out speedRaw,
                    out torqueInst_in,
                    out activePower_in_mean,
                    out torque_in_mean,
                    out speed_in_mean,
                    out activePower_in_stddev,
                    out torque_in_stddev,
                    out speed_in_stddev,
                    out activePower_in_fluctuation_mean,
                    out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev,
                    out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev,
                    out torqueRipple_mean_in,
                    out torqueRipple_max_in,
                    out torqueRipple_min_in,
                    out torqueRipple_rel_in,
                    out torqueRipple_abs_in);

                // Only the measured instantaneous torque is passed on. The derived instantaneous
                // speed comes back null and is discarded through out var.
                CreateFormulas_Output(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "B_side",
                    cycleInput,
                    torque_in,
                    speed_in,
                    torqueInst_in,
                    null,
                    out activePower_out,
                    out torque_out,
                    out speed_out,
                    out torqueInst_out,
                    out var speedInst_out,
                    out activePower_out_mean,
                    out torque_out_mean,
                    out speed_out_mean,
                    out activePower_out_stddev,
                    out torque_out_stddev,
                    out speed_out_stddev,
                    out activePower_out_fluctuation_mean,
                    out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev,
                    out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev,
                    out torqueRipple_mean_out,
                    out torqueRipple_max_out,
                    out torqueRipple_min_out,
                    out torqueRipple_rel_out,
                    out torqueRipple_abs_out,
                    out speedRatio,
                    out efficiencyRatio,
                    out torqueRatio);
            }
            else
            {
                // With B measured, instantaneous torque is produced on the B side first.
                CreateFormulasDigitalTorqueAnalogSpeed(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "B_side",
                    cycleInput,
                    cycle_master_inst,
                    torqueDigitalSource,
                    speedAnalogSource,
                    out activePower_out,
                    out torque_out,
                    out speed_out,
                    out torqueRaw,
                    out speedRaw,
                    out torqueInst_out,
                    out activePower_out_mean,
                    out torque_out_mean,
                    out speed_out_mean,
                    out activePower_out_stddev,
                    out torque_out_stddev,
                    out speed_out_stddev,
                    out activePower_out_fluctuation_mean,
                    out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev,
                    out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev,
                    out torqueRipple_mean_out,
                    out torqueRipple_max_out,
                    out torqueRipple_min_out,
                    out torqueRipple_rel_out,
                    out torqueRipple_abs_out);

                // The A side divides the B-side torque, speed and instantaneous torque by the
                // ratios.
                CreateFormulas_Input(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "A_side",
                    cycleInput,
                    torque_out,
                    speed_out,
                    torqueInst_out,
                    null,
                    out activePower_in,
                    out torque_in,
                    out speed_in,
                    out torqueInst_in,
                    out var speedInst_in,
                    out activePower_in_mean,
                    out torque_in_mean,
                    out speed_in_mean,
                    out activePower_in_stddev,
                    out torque_in_stddev,
                    out speed_in_stddev,
                    out activePower_in_fluctuation_mean,
                    out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev,
                    out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev,
                    out torqueRipple_mean_in,
                    out torqueRipple_max_in,
                    out torqueRipple_min_in,
                    out torqueRipple_rel_in,
                    out torqueRipple_abs_in,
                    out speedRatio,
                    out efficiencyRatio,
                    out torqueRatio);
            }
        }

        /// <summary>
        /// Handles analog torque with digital speed. Instantaneous speed exists on both sides, and
        /// the analog torque channel drives the cycle master.
        /// </summary>
        private void CreateFormulasAnalogTorqueDigitalSpeed(
            GenericFormulaHelper formulaHelper,
            IPWFormulaInput cycleInput,
            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput angleRaw,
            out IPWFormulaInput activePower_in,
            out IPWFormulaInput torque_in,
            out IPWFormulaInput speed_in,
            out IPWFormulaInput speedInst_in,
            out IPWFormulaInput activePower_out,
            out IPWFormulaInput torque_out,
            out IPWFormulaInput speed_out,
            out IPWFormulaInput speedInst_out,
            out IPWFormulaInput activePower_in_mean,
            out IPWFormulaInput torque_in_mean,
            out IPWFormulaInput speed_in_mean,
            out IPWFormulaInput activePower_out_mean,
            out IPWFormulaInput torque_out_mean,
            out IPWFormulaInput speed_out_mean,
            out IPWFormulaInput activePower_in_stddev,
            out IPWFormulaInput torque_in_stddev,
            out IPWFormulaInput speed_in_stddev,
            out IPWFormulaInput activePower_out_stddev,
            out IPWFormulaInput torque_out_stddev,
            out IPWFormulaInput speed_out_stddev,
            out IPWFormulaInput activePower_in_fluctuation_mean,
            out IPWFormulaInput torque_in_fluctuation_mean,
            out IPWFormulaInput speed_in_fluctuation_mean,
            out IPWFormulaInput activePower_out_fluctuation_mean,
            out IPWFormulaInput torque_out_fluctuation_mean,
            out IPWFormulaInput speed_out_fluctuation_mean,
            out IPWFormulaInput activePower_in_fluctuation_stddev,
            out IPWFormulaInput torque_in_fluctuation_stddev,
            out IPWFormulaInput speed_in_fluctuation_stddev,
            out IPWFormulaInput activePower_out_fluctuation_stddev,
            out IPWFormulaInput torque_out_fluctuation_stddev,
            out IPWFormulaInput speed_out_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean_in,
            out IPWFormulaInput torqueRipple_max_in,
            out IPWFormulaInput torqueRipple_min_in,
            out IPWFormulaInput torqueRipple_rel_in,
            out IPWFormulaInput torqueRipple_abs_in,
            out IPWFormulaInput torqueRipple_mean_out,
            out IPWFormulaInput torqueRipple_max_out,
            out IPWFormulaInput torqueRipple_min_out,
            out IPWFormulaInput torqueRipple_rel_out,
            out IPWFormulaInput torqueRipple_abs_out,
            out IPWFormulaInput speedRatio,
            out IPWFormulaInput efficiencyRatio,
            out IPWFormulaInput torqueRatio,
            out IPWFormulaInput instantaneousTimeConstant_alias,
            out IPWFormulaInput cycle_detect_inst,
            out IPWFormulaInput cycle_UseRTFDB_inst,
            out IPWFormulaInput cycle_master_inst)
        {
            // The analog torque channel and the digital speed channel are the first entries of
            // their lists.
            IPWFormulaInput torqueAnalogSource = (IPWFormulaInput)ConfigSetup.GetChannelFormulaInputs(PWChannelType.TorqueChannel)[0];
            IPWFormulaInput speedDigitalSource = (IPWFormulaInput)ConfigSetup.GetChannelFormulaInputs(PWChannelType.SpeedChannel_Digital)[0];

            CreateInstantaneousCycleMaster(
                formulaHelper,
                torqueAnalogSource, // The master cycle channel is in this case an ANALOG (torque) channel
                out instantaneousTimeConstant_alias,
                out cycle_detect_inst,
                out cycle_UseRTFDB_inst,
                out cycle_master_inst);

            if (MeasureAtA)
            {
                // The measured side returns y_mech in angleRaw and the instantaneous speed in
                // speedInst_in.
                CreateFormulasAnalogTorqueDigitalSpeed(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "A_side",
                    cycleInput,
                    cycle_master_inst,
                    torqueAnalogSource,
                    speedDigitalSource,
                    out activePower_in,
                    out torque_in,
                    out speed_in,
                    out torqueRaw,
                    out angleRaw,
                    out speedInst_in,
                    out activePower_in_mean,
                    out torque_in_mean,
                    out speed_in_mean,
                    out activePower_in_stddev,
                    out torque_in_stddev,
                    out speed_in_stddev,
                    out activePower_in_fluctuation_mean,
                    out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev,
                    out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev,
                    out torqueRipple_mean_in,
                    out torqueRipple_max_in,
                    out torqueRipple_min_in,
                    out torqueRipple_rel_in,
                    out torqueRipple_abs_in);

                // No instantaneous torque source is passed, only the measured instantaneous speed,
                // so the derived side gets n_inst but no M_inst.
                CreateFormulas_Output(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "B_side",
                    cycleInput,
                    torque_in,
                    speed_in,
                    null,
                    speedInst_in,
                    out activePower_out,
                    out torque_out,
                    out speed_out,
                    out var torqueInst_out,
                    out speedInst_out,
                    out activePower_out_mean,
                    out torque_out_mean,
                    out speed_out_mean,
                    out activePower_out_stddev,
                    out torque_out_stddev,
                    out speed_out_stddev,
                    out activePower_out_fluctuation_mean,
                    out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev,
                    out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev,
                    out torqueRipple_mean_out,
                    out torqueRipple_max_out,
                    out torqueRipple_min_out,
                    out torqueRipple_rel_out,
                    out torqueRipple_abs_out,
                    out speedRatio,
                    out efficiencyRatio,
                    out torqueRatio);
            }
            else
            {
                // With B measured, the instantaneous speed is produced on the B side.
                CreateFormulasAnalogTorqueDigitalSpeed(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "B_side",
                    cycleInput,
                    cycle_master_inst,
                    torqueAnalogSource,
                    speedDigitalSource,
                    out activePower_out,
                    out torque_out,
                    out speed_out,
                    out torqueRaw,
                    out angleRaw,
                    out speedInst_out,
                    out activePower_out_mean,
                    out torque_out_mean,
                    out speed_out_mean,
                    out activePower_out_stddev,
                    out torque_out_stddev,
                    out speed_out_stddev,
                    out activePower_out_fluctuation_mean,
                    out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev,
                    out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev,
                    out torqueRipple_mean_out,
                    out torqueRipple_max_out,
                    out torqueRipple_min_out,
                    out torqueRipple_rel_out,
                    out torqueRipple_abs_out);

                // The A side's instantaneous speed is the B-side value divided by the speed ratio.
                CreateFormulas_Input(
                    formulaHelper,
                    FormulaVersionInformation,
                    Identifier,
                    "A_side",
                    cycleInput,
                    torque_out,
                    speed_out,
                    null,
                    speedInst_out,
                    out activePower_in,
                    out torque_in,
                    out speed_in,
                    out var torqueInst_in,
                    out speedInst_in,
                    out activePower_in_mean,
                    out torque_in_mean,
                    out speed_in_mean,
                    out activePower_in_stddev,
                    out torque_in_stddev,
                    out speed_in_stddev,
                    out activePower_in_fluctuation_mean,
                    out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev,
                    out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev,
                    out torqueRipple_mean_in,
                    out torqueRipple_max_in,
                    out torqueRipple_min_in,
                    out torqueRipple_rel_in,
                    out torqueRipple_abs_in,
                    out speedRatio,
                    out efficiencyRatio,
                    out torqueRatio);
            }
        }

        /// <summary>
        /// Create formulas on A_side or B_side.
        /// </summary>
        /// <param name="formulaHelper"></param>
        /// <param name="formulaVersionInformation"></param>
        /// <param name="identifier"></param>
        /// <param name="prefix"></param>
        /// <param name="cycleInput"></param>
        /// <param name="torqueChannel"></param>
        /// <param name="speedChannel"></param>
        /// <param name="activePower"></param>
        /// <param name="torque"></param>
        /// <param name="speed"></param>
        /// <param name="torqueRaw"></param>
        /// <param name="speedRaw"></param>
        /// <param name="activePower_mean"></param>
        /// <param name="torque_mean"></param>
        /// <param name="speed_mean"></param>
        /// <param name="activePower_stddev"></param>
        /// <param name="torque_stddev"></param>
        /// <param name="speed_stddev"></param>
        /// <param name="activePower_fluctuation_mean"></param>
        /// <param name="torque_fluctuation_mean"></param>
        /// <param name="speed_fluctuation_mean"></param>
        /// <param name="activePower_fluctuation_stddev"></param>
        /// <param name="torque_fluctuation_stddev"></param>
        /// <param name="speed_fluctuation_stddev"></param>
        /// <param name="torqueRipple_mean"></param>
        /// <param name="torqueRipple_max"></param>
        /// <param name="torqueRipple_min"></param>
        /// <param name="torqueRipple_rel"></param>
        /// <param name="torqueRipple_abs"></param>
        private void CreateFormulasAnalogTorqueAndSpeed(
            GenericFormulaHelper formulaHelper,
            string formulaVersionInformation,
            string identifier,
            string prefix,
            IPWFormulaInput cycleInput,
            IPWFormulaInput torqueChannel,
            IPWFormulaInput speedChannel,
            out IPWFormulaInput activePower,
            out IPWFormulaInput torque,
            out IPWFormulaInput speed,
            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput speedRaw,
            out IPWFormulaInput activePower_mean,
            out IPWFormulaInput torque_mean,
            out IPWFormulaInput speed_mean,
            out IPWFormulaInput activePower_stddev,
            out IPWFormulaInput torque_stddev,
            out IPWFormulaInput speed_stddev,
            out IPWFormulaInput activePower_fluctuation_mean,
            out IPWFormulaInput torque_fluctuation_mean,
            out IPWFormulaInput speed_fluctuation_mean,
            out IPWFormulaInput activePower_fluctuation_stddev,
            out IPWFormulaInput torque_fluctuation_stddev,
            out IPWFormulaInput speed_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean,
            out IPWFormulaInput torqueRipple_max,
            out IPWFormulaInput torqueRipple_min,
            out IPWFormulaInput torqueRipple_rel,
            out IPWFormulaInput torqueRipple_abs)
        {
            // intermediateResults is the shared _intermediates list itself, so additions here add
            // to those of the other side's builder in the same build.
            var intermediateResults = _intermediates;

            // The header, region markers and comments frame this block in the generated formula
            // text, in the same order the operations are added.
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment($"BLOCK formulas Mechanical gearbox {formulaVersionInformation}");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Variable allocation");
            formulaHelper.AddComment("START of Variable allocation");
            {
                // Names follow identifier.prefix.signal; with prefix A_side, the raw torque is
                // named identifier.A_side.M_raw. The prefix keeps the A and B signals of one
                // identifier apart.
                torqueRaw = formulaHelper.AddAlias($"{identifier}.{prefix}.M_raw", identifier, torqueChannel);
                speedRaw = formulaHelper.AddAlias($"{identifier}.{prefix}.n_raw", identifier, speedChannel);
            }
            formulaHelper.AddComment("END of Variable allocation");
            formulaHelper.AddRegionEnd("Variable allocation");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Cycle based computations");
            formulaHelper.AddComment("START of Computing the cycle based signals");
            {
                // Torque is the per-cycle mean of the raw torque alias over cycleInput. When there
                // is no cycle provider, cycleInput is null here.
                torque = formulaHelper.AddCycleMean($"{identifier}.{prefix}.M", identifier, torqueRaw, cycleInput);
                // The average and fluctuation statistics take their window settings from Diagram.
                // With no Diagram, every setting argument is null.
                torque_mean = formulaHelper.AddAverageMean(torque, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput,
                    Diagram?.AverageBesselCompensationFormulaInput);
                torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);

                // Speed is the per-cycle mean of the raw analog speed alias over the same cycles
                // as torque.
                speed = formulaHelper.AddCycleMean($"{identifier}.{prefix}.n", identifier, speedRaw, cycleInput);
                speed_mean = formulaHelper.AddAverageMean(speed, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput,
                    Diagram?.AverageBesselCompensationFormulaInput);
                speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);
            }
            formulaHelper.AddComment("END of Computing the cycle based signals");
            formulaHelper.AddRegionEnd("Cycle based computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            {
                formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

                // Dividing by 60 turns RPM into revolutions per second. The result has no name and
                // is kept in the intermediates rather than published.
                IPWFormulaInput internalSpeedRPM =
                    formulaHelper.CreateDivide(speed, 60);

                intermediateResults.Add(internalSpeedRPM);

                // P_mech = 2·π·M·(n/60). For example, M = 10 Nm and n = 3000 RPM give 2·π·10·50 ≈
                // 3141.6 Nm/s.
                activePower = formulaHelper.AddMultiplication(
                    $"{identifier}.{prefix}.P_mech",
                    identifier,
                    new FormulaNumericalInput(2),
                    formulaHelper.CreatePI(),
                    torque,
                    internalSpeedRPM);

                // The power statistics use the same diagram windows as the torque and speed
                // statistics.
                activePower_mean = formulaHelper.AddAverageMean(activePower, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput,
                    Diagram?.AverageBesselCompensationFormulaInput);
                activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);
            }
            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddRegionEnd("Power computations");

            // The ripple formulas are built from the raw torque and its per-cycle mean over
            // cycleInput, and their helpers go into _intermediates.
            AddTorqueRippleOperations(
                formulaHelper,
                this,
                $"{identifier}.{prefix}",
                identifier,
                torqueRaw,
                torque,
                cycleInput,
                _intermediates,
                out torqueRipple_mean,
                out torqueRipple_max,
                out torqueRipple_min,
                out torqueRipple_rel,
                out torqueRipple_abs);

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            // Signal types are assigned only after every formula of this side exists.
            torque.SignalType = PWSignalType.TorqueChannel;
            speed.SignalType = PWSignalType.SpeedChannel;
            torqueRaw.SignalType = PWSignalType.TorqueChannel_Raw;
            speedRaw.SignalType = PWSignalType.SpeedChannel_Raw;
            activePower.SignalType = PWSignalType.P_Mech;

            // StoreFormula receives the list after this side's additions.
            StoreFormula(ref _intermediates, intermediateResults, formulaHelper);
        }

        /// <summary>
        /// Create formulas on A_side or B_side with digital torque and speed.
        /// </summary>
        /// <param name="formulaHelper"></param>
        /// <param name="formulaVersionInformation"></param>
        /// <param name="identifier"></param>
        /// <param name="prefix"></param>
        /// <param name="cycleInput"></param>
        /// <param name="cycle_Master_inst"></param>
        /// <param name="torqueChannel"></param>
        /// <param name="speedChannel"></param>
        /// <param name="activePower"></param>
        /// <param name="torque"></param>
        /// <param name="speed"></param>
        /// <param name="torqueRaw"></param>
        /// <param name="y_mech"></param>
        /// <param name="torqueInst"></param>
        /// <param name="speedInst"></param>
        /// <param name="activePower_mean"></param>
        /// <param name="torque_mean"></param>
        /// <param name="speed_mean"></param>
        /// <param name="activePower_stddev"></param>
        /// <param name="torque_stddev"></param>
        /// <param name="speed_stddev"></param>
        /// <param name="activePower_fluctuation_mean"></param>
        /// <param name="torque_fluctuation_mean"></param>
        /// <param name="speed_fluctuation_mean"></param>
        /// <param name="activePower_fluctuation_stddev"></param>
        /// <param name="torque_fluctuation_stddev"></param>
        /// <param name="speed_fluctuation_stddev"></param>
        /// <param name="torqueRipple_mean"></param>
        /// <param name="torqueRipple_max"></param>
        /// <param name="torqueRipple_min"></param>
        /// <param name="torqueRipple_rel"></param>
        /// <param name="torqueRipple_abs"></param>
        private void CreateFormulasDigitalTorqueAndSpeed(
            GenericFormulaHelper formulaHelper,
            string formulaVersionInformation,
            string identifier,
            string prefix,
            IPWFormulaInput cycleInput,
            IPWFormulaInput cycle_Master_inst,
            IPWFormulaInput torqueChannel,
            IPWFormulaInput speedChannel,
            out IPWFormulaInput activePower,
            out IPWFormulaInput torque,
            out IPWFormulaInput speed,
            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput y_mech,
            out IPWFormulaInput torqueInst,
            out IPWFormulaInput speedInst,
            out IPWFormulaInput activePower_mean,
            out IPWFormulaInput torque_mean,
            out IPWFormulaInput speed_mean,
            out IPWFormulaInput activePower_stddev,
            out IPWFormulaInput torque_stddev,
            out IPWFormulaInput speed_stddev,
            out IPWFormulaInput activePower_fluctuation_mean,
            out IPWFormulaInput torque_fluctuation_mean,
            out IPWFormulaInput speed_fluctuation_mean,
            out IPWFormulaInput activePower_fluctuation_stddev,
            out IPWFormulaInput torque_fluctuation_stddev,
            out IPWFormulaInput speed_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean,
            out IPWFormulaInput torqueRipple_max,
            out IPWFormulaInput torqueRipple_min,
            out IPWFormulaInput torqueRipple_rel,
            out IPWFormulaInput torqueRipple_abs)
        {
            // This builder appends to the same shared intermediates list as the other builders.
            var intermediateResults = _intermediates;

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment($"BLOCK formulas Mechanical gearbox {prefix} {formulaVersionInformation}");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Variable allocation");
            formulaHelper.AddComment("START of Variable allocation");
            // The four External aliases are declared outside the block so their properties can be
            // set after the ripple formulas have been built.
            IPWFormulaInput rpm_A_External;
            IPWFormulaInput rpm_B_External;
            IPWFormulaInput rpm_Ref_External;
            IPWFormulaInput torque_Raw_Pulse_External;
            {
                //Channel Aliasing first, we can use Variable Aliasing, as digital signals
                torqueRaw = formulaHelper.AddAlias($"{identifier}.{prefix}.M_raw", identifier, torqueChannel);
                // y_mech aliases the digital speed channel itself. Speed is later computed from it
                // with AddCycleRPM.
                y_mech = formulaHelper.AddAlias($"{identifier}.{prefix}.y_mech", identifier, speedChannel);

                // The pulse subchannels are read from the channel when it implements the digital
                // speed or digital torque channel interface. Otherwise each one is null.
                IPWFormulaInput rpm_A = (speedChannel as IPWDigitalSpeedChannel)?.A_Pulse_Channel as IPWFormulaInput;
                IPWFormulaInput rpm_B = (speedChannel as IPWDigitalSpeedChannel)?.B_Pulse_Channel as IPWFormulaInput;
                IPWFormulaInput rpm_Ref = (speedChannel as IPWDigitalSpeedChannel)?.Ref_Pulse_Channel as IPWFormulaInput;
                IPWFormulaInput torque_Raw_Pulse = (torqueChannel as IPWDigitalTorqueChannel)?.Raw_Pulse_Channel as IPWFormulaInput;

                // For a FormulaStringInput channel, missing subchannels are created by name
                // substitution (rpm_A, rpm_B, rpm_Ref, Torque_Raw), so string-based channels still
                // yield all four aliases.
                if (speedChannel is FormulaStringInput)
                {
                    if (rpm_A == null)
                        rpm_A = new FormulaReplaceNameStringInput(speedChannel, "rpm_A");
                    if (rpm_B == null)
                        rpm_B = new FormulaReplaceNameStringInput(speedChannel, "rpm_B");
                    if (rpm_Ref == null)
                        rpm_Ref = new FormulaReplaceNameStringInput(speedChannel, "rpm_Ref");
                }

                if (torqueChannel is FormulaStringInput)
                {
                    if (torque_Raw_Pulse == null)
                        torque_Raw_Pulse = new FormulaReplaceNameStringInput(torqueChannel, "Torque_Raw");
                }

                // All four subchannel aliases are published under identifier.prefix. A subchannel
                // that is still null here is passed to AddAlias as null.
                rpm_A_External = formulaHelper.AddAlias($"{identifier}.{prefix}.rpm_A", identifier, rpm_A);
                rpm_B_External = formulaHelper.AddAlias($"{identifier}.{prefix}.rpm_B", identifier, rpm_B);
                rpm_Ref_External = formulaHelper.AddAlias($"{identifier}.{prefix}.rpm_Ref", identifier, rpm_Ref);
                torque_Raw_Pulse_External = formulaHelper.AddAlias($"{identifier}.{prefix}.Torque_Raw", identifier, torque_Raw_Pulse);
            }
            formulaHelper.AddComment("END of Variable allocation");
            formulaHelper.AddRegionEnd("Variable allocation");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Cycle based computations");
            formulaHelper.AddComment("START of Computing the cycle based signals");
            {
                // Digital torque uses AddCycleTCAverage instead of the per-cycle mean used for
                // analog torque.
                torque = formulaHelper.AddCycleTCAverage($"{identifier}.{prefix}.M", identifier, torqueRaw, cycleInput);
                torque_mean = formulaHelper.AddAverageMean(torque, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier,
                        Diagram?.AverageTimeFormulaInput,
                        Diagram?.AverageSamplesFormulaInput,
                        Diagram?.AverageBesselCompensationFormulaInput);
                torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);

                // Speed is the cycle RPM of the y_mech pulse alias instead of a mean of an analog
                // speed signal.
                speed = formulaHelper.AddCycleRPM($"{identifier}.{prefix}.n", identifier, y_mech, cycleInput);
                speed_mean = formulaHelper.AddAverageMean(speed, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput,
                    Diagram?.AverageBesselCompensationFormulaInput);
                speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);

                // The instantaneous signals use the same raw inputs but are computed over the
                // cycle master instants instead of cycleInput.
                torqueInst = formulaHelper.AddCycleTCAverage($"{identifier}.{prefix}.M_inst", identifier, torqueRaw,
                    cycle_Master_inst);
                speedInst = formulaHelper.AddCycleRPM($"{identifier}.{prefix}.n_inst", identifier, y_mech,
                    cycle_Master_inst);
            }
            formulaHelper.AddComment("END of Computing the cycle based signals");
            formulaHelper.AddRegionEnd("Cycle based computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            {
                formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

                // Same power formula as in the analog builder: the unnamed speed/60 helper
                // multiplied by 2·π and the cycle torque.
                IPWFormulaInput internalSpeedRPM =
                    formulaHelper.CreateDivide(speed, 60);
                
                intermediateResults.Add(internalSpeedRPM);

                activePower = formulaHelper.AddMultiplication(
                    $"{identifier}.{prefix}.P_mech",
                    identifier,
                    new FormulaNumericalInput(2),
                    formulaHelper.CreatePI(),
                    torque,
                    internalSpeedRPM);

                activePower_mean = formulaHelper.AddAverageMean(activePower, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput,
                    Diagram?.AverageBesselCompensationFormulaInput);
                activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);
            }
            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddRegionEnd("Power computations");

            // The ripple formulas are built from the raw digital torque alias and its cycle
            // torque, so they exist only on the measured side.
            AddTorqueRippleOperations(
                formulaHelper,
                this,
                $"{identifier}.{prefix}",
                identifier,
                torqueRaw,
                torque,
                cycleInput,
                _intermediates,
                out torqueRipple_mean,
                out torqueRipple_max,
                out torqueRipple_min,
                out torqueRipple_rel,
                out torqueRipple_abs);

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            {
                // Each subchannel alias gets an empty unit, a true flag and a factor of 1.0. The
                // speed pulses use the speed color and the torque pulse the torque color.
                GenericFormulaHelper.SetOperationProperties(
                    rpm_A_External,
                    string.Empty,
                    true,
                    PowerWizardColors.RPM_1,
                    1.0);

                GenericFormulaHelper.SetOperationProperties(
                    rpm_B_External,
                    string.Empty,
                    true,
                    PowerWizardColors.RPM_1,
                    1.0);

                GenericFormulaHelper.SetOperationProperties(
                   rpm_Ref_External,
                   string.Empty,
                   true,
                   PowerWizardColors.RPM_1,
                   1.0);

                GenericFormulaHelper.SetOperationProperties(
                   torque_Raw_Pulse_External,
                   string.Empty,
                   true,
                   PowerWizardColors.TORQUE_1,
                   1.0);
            }
            // In this builder, torqueInst rather than torqueRaw is marked TorqueChannel_Raw,
            // speedInst is marked SpeedChannel_Raw, and y_mech is marked SpeedChannel_Digital.
            torque.SignalType = PWSignalType.TorqueChannel;
            speed.SignalType = PWSignalType.SpeedChannel;
            y_mech.SignalType = PWSignalType.SpeedChannel_Digital;
            torqueInst.SignalType = PWSignalType.TorqueChannel_Raw;
            speedInst.SignalType = PWSignalType.SpeedChannel_Raw;
            activePower.SignalType = PWSignalType.P_Mech;

            StoreFormula(ref _intermediates, intermediateResults, formulaHelper);
        }

        /// <summary>
        /// Create formulas on A_side or B_side.
        /// </summary>
        /// <param name="formulaHelper"></param>
        /// <param name="formulaVersionInformation"></param>
        /// <param name="identifier"></param>
        /// <param name="prefix"></param>
        /// <param name="cycleInput"></param>
        /// <param name="torqueSource"></param>
        /// <param name="speedSource"></param>
        /// <param name="torqueInstSource"></param>
        /// <param name="speedInstSource"></param>
        /// <param name="activePower"></param>
        /// <param name="torque"></param>
        /// <param name="speed"></param>
        /// <param name="torqueInst"></param>
        /// <param name="speedInst"></param>
        /// <param name="activePower_mean"></param>
        /// <param name="torque_mean"></param>
        /// <param name="speed_mean"></param>
        /// <param name="activePower_stddev"></param>
        /// <param name="torque_stddev"></param>
        /// <param name="speed_stddev"></param>
        /// <param name="activePower_fluctuation_mean"></param>
        /// <param name="torque_fluctuation_mean"></param>
        /// <param name="speed_fluctuation_mean"></param>
        /// <param name="activePower_fluctuation_stddev"></param>
        /// <param name="torque_fluctuation_stddev"></param>
        /// <param name="speed_fluctuation_stddev"></param>
        /// <param name="torqueRipple_mean"></param>
        /// <param name="torqueRipple_max"></param>
        /// <param name="torqueRipple_min"></param>
        /// <param name="torqueRipple_rel"></param>
        /// <param name="torqueRipple_abs"></param>
        /// <param name="speedRatio"></param>
        /// <param name="efficiencyRatio"></param>
        /// <param name="torqueRatio"></param>
        private void CreateFormulas_Output(
            GenericFormulaHelper formulaHelper,
            string formulaVersionInformation,
            string identifier,
            string prefix,
            IPWFormulaInput cycleInput,
            IPWFormulaInput torqueSource,
            IPWFormulaInput speedSource,
            IPWFormulaInput torqueInstSource,
            IPWFormulaInput speedInstSource,
            out IPWFormulaInput activePower,
            out IPWFormulaInput torque,
            out IPWFormulaInput speed,
            out IPWFormulaInput torqueInst,
            out IPWFormulaInput speedInst,
            out IPWFormulaInput activePower_mean,
            out IPWFormulaInput torque_mean,
            out IPWFormulaInput speed_mean,
            out IPWFormulaInput activePower_stddev,
            out IPWFormulaInput torque_stddev,
            out IPWFormulaInput speed_stddev,
            out IPWFormulaInput activePower_fluctuation_mean,
            out IPWFormulaInput torque_fluctuation_mean,
            out IPWFormulaInput speed_fluctuation_mean,
            out IPWFormulaInput activePower_fluctuation_stddev,
            out IPWFormulaInput torque_fluctuation_stddev,
            out IPWFormulaInput speed_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean,
            out IPWFormulaInput torqueRipple_max,
            out IPWFormulaInput torqueRipple_min,
            out IPWFormulaInput torqueRipple_rel,
            out IPWFormulaInput torqueRipple_abs,
            out IPWFormulaInput speedRatio,
            out IPWFormulaInput efficiencyRatio,
            out IPWFormulaInput torqueRatio)
        {
            // The derived-side builder appends its speed/60 helper to the same shared
            // intermediates list.
            var intermediateResults = _intermediates;

            // The instantaneous outputs default to null and are created only for non-null sources.
            torqueInst = null;
            speedInst = null;

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment($"BLOCK formulas Mechanical gearbox {prefix} {formulaVersionInformation}");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Variable allocation");
            formulaHelper.AddComment("START of Variable allocation");
            {
                // The ratio formulas use the class Identifier without a side prefix, so Output and
                // Input publish the same names. Only one of the two runs per build. The aliases
                // take the current SpeedRatio and EfficiencyRatio values.
                speedRatio = formulaHelper.AddAlias($"{Identifier}.SpeedRatio", Identifier, SpeedRatio);
                efficiencyRatio = formulaHelper.AddAlias($"{Identifier}.EfficiencyRatio", Identifier, EfficiencyRatio);
                // TorqueRatio = EfficiencyRatio / SpeedRatio; for example, 0.9 / 2 = 0.45.
                torqueRatio = formulaHelper.AddDivide($"{Identifier}.TorqueRatio", Identifier, efficiencyRatio, speedRatio);
            }
            formulaHelper.AddComment("END of Variable allocation");
            formulaHelper.AddRegionEnd("Variable allocation");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Cycle based computations");
            formulaHelper.AddComment("START of Computing the cycle based signals");
            {
                // Derived torque is measured torque times the torque ratio. For example, 100 Nm ×
                // 0.45 = 45 Nm.
                torque = formulaHelper.AddMultiplication($"{identifier}.{prefix}.M", identifier,
                    torqueSource,
                    torqueRatio);
                torque_mean = formulaHelper.AddAverageMean(torque, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput,
                    Diagram?.AverageBesselCompensationFormulaInput);
                torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);

                // Derived speed is measured speed times the speed ratio. For example, 1000 RPM × 2
                // = 2000 RPM. Power then becomes 2·π·45·2000/60 ≈ 9425 Nm/s, which is 0.9 of the
                // measured 2·π·100·1000/60 ≈ 10472 Nm/s.
                speed = formulaHelper.AddMultiplication($"{identifier}.{prefix}.n", identifier,
                    speedSource,
                    speedRatio);
                speed_mean = formulaHelper.AddAverageMean(speed, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier,
                        Diagram?.AverageTimeFormulaInput,
                        Diagram?.AverageSamplesFormulaInput,
                        Diagram?.AverageBesselCompensationFormulaInput);
                speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);

                // Instantaneous torque is scaled by the same torque ratio, but only when the
                // measured side produced one.
                if (torqueInstSource != null)
                    torqueInst = formulaHelper.AddMultiplication($"{identifier}.{prefix}.M_inst", identifier,
                        torqueInstSource,
                        torqueRatio);

                // Instantaneous speed is scaled by the speed ratio under the same condition.
                if (speedInstSource != null)
                    speedInst = formulaHelper.AddMultiplication($"{identifier}.{prefix}.n_inst", identifier,
                        speedInstSource,
                        speedRatio);
            }
            formulaHelper.AddComment("END of Computing the cycle based signals");
            formulaHelper.AddRegionEnd("Cycle based computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            {
                formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

                // Derived power is computed from the derived torque and speed, not by scaling the
                // measured power.
                IPWFormulaInput internalSpeedRPM =
                    formulaHelper.CreateDivide(speed, 60);
                
                intermediateResults.Add(internalSpeedRPM);

                activePower = formulaHelper.AddMultiplication(
                    $"{identifier}.{prefix}.P_mech",
                    identifier,
                    new FormulaNumericalInput(2),
                    formulaHelper.CreatePI(),
                    torque,
                    internalSpeedRPM);

                activePower_mean = formulaHelper.AddAverageMean(activePower, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput,
                    Diagram?.AverageBesselCompensationFormulaInput);
                activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);
            }
            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddRegionEnd("Power computations");

            // The derived side gets no ripple formulas. All five ripple outputs are null, so the
            // corresponding fields stay null and the unblock calls receive null.
            IPWFormulaInput x = null;
            torqueRipple_mean = torqueRipple_max = torqueRipple_min = torqueRipple_rel = x;
            torqueRipple_abs = null;

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

            // Only non-null instantaneous outputs receive a signal type.
            torque.SignalType = PWSignalType.TorqueChannel;
            speed.SignalType = PWSignalType.SpeedChannel;

            if (torqueInst != null)
                torqueInst.SignalType = PWSignalType.TorqueChannel_Raw;
            if (speedInst != null)
                speedInst.SignalType = PWSignalType.SpeedChannel_Raw;

            activePower.SignalType = PWSignalType.P_Mech;


            StoreFormula(ref _intermediates, intermediateResults, formulaHelper);
        }

        /// <summary>
        /// Create formulas on A_side or B_side.
        /// </summary>
        /// <param name="formulaHelper"></param>
        /// <param name="formulaVersionInformation"></param>
        /// <param name="identifier"></param>
        /// <param name="prefix"></param>
        /// <param name="cycleInput"></param>
        /// <param name="torqueSource"></param>
        /// <param name="speedSource"></param>
        /// <param name="torqueInstSource"></param>
        /// <param name="speedInstSource"></param>
        /// <param name="activePower"></param>
        /// <param name="torque"></param>
        /// <param name="speed"></param>
        /// <param name="torqueInst"></param>
        /// <param name="speedInst"></param>
        /// <param name="activePower_mean"></param>
        /// <param name="torque_mean"></param>
        /// <param name="speed_mean"></param>
        /// <param name="activePower_stddev"></param>
        /// <param name="torque_stddev"></param>
        /// <param name="speed_stddev"></param>
        /// <param name="activePower_fluctuation_mean"></param>
        /// <param name="torque_fluctuation_mean"></param>
        /// <param name="speed_fluctuation_mean"></param>
        /// <param name="activePower_fluctuation_stddev"></param>
        /// <param name="torque_fluctuation_stddev"></param>
        /// <param name="speed_fluctuation_stddev"></param>
        /// <param name="torqueRipple_mean"></param>
        /// <param name="torqueRipple_max"></param>
        /// <param name="torqueRipple_min"></param>
        /// <param name="torqueRipple_rel"></param>
        /// <param name="torqueRipple_abs"></param>
        /// <param name="speedRatio"></param>
        /// <param name="efficiencyRatio"></param>
        /// <param name="torqueRatio"></param>
        private void CreateFormulas_Input(
            GenericFormulaHelper formulaHelper,
            string formulaVersionInformation,
            string identifier,
            string prefix,
            IPWFormulaInput cycleInput,
            IPWFormulaInput torqueSource,
            IPWFormulaInput speedSource,
            IPWFormulaInput torqueInstSource,
            IPWFormulaInput speedInstSource,
            out IPWFormulaInput activePower,
            out IPWFormulaInput torque,
            out IPWFormulaInput speed,
            out IPWFormulaInput torqueInst,
            out IPWFormulaInput speedInst,
            out IPWFormulaInput activePower_mean,
            out IPWFormulaInput torque_mean,
            out IPWFormulaInput speed_mean,
            out IPWFormulaInput activePower_stddev,
            out IPWFormulaInput torque_stddev,
            out IPWFormulaInput speed_stddev,
            out IPWFormulaInput activePower_fluctuation_mean,
            out IPWFormulaInput torque_fluctuation_mean,
            out IPWFormulaInput speed_fluctuation_mean,
            out IPWFormulaInput activePower_fluctuation_stddev,
            out IPWFormulaInput torque_fluctuation_stddev,
            out IPWFormulaInput speed_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean,
            out IPWFormulaInput torqueRipple_max,
            out IPWFormulaInput torqueRipple_min,
            out IPWFormulaInput torqueRipple_rel,
            out IPWFormulaInput torqueRipple_abs,
            out IPWFormulaInput speedRatio,
            out IPWFormulaInput efficiencyRatio,
            out IPWFormulaInput torqueRatio)
        {
            // The A-side derivation shares the intermediates list like every other builder.
            var intermediateResults = _intermediates;

            // As in the output builder, the instantaneous outputs are created only when their
            // sources are present.
            torqueInst = null;
            speedInst = null;

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment($"BLOCK formulas Mechanical gearbox {prefix} {formulaVersionInformation}");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Variable allocation");
            formulaHelper.AddComment("START of Variable allocation");
            {
                // These are the same unprefixed ratio names as in CreateFormulas_Output, built
                // from the current ratio values.
                speedRatio = formulaHelper.AddAlias($"{Identifier}.SpeedRatio", Identifier, SpeedRatio);
                efficiencyRatio = formulaHelper.AddAlias($"{Identifier}.EfficiencyRatio", Identifier, EfficiencyRatio);
                // The same TorqueRatio formula is built, so multiplying on one side and dividing
                // on the other are exact inverses.
                torqueRatio = formulaHelper.AddDivide($"{Identifier}.TorqueRatio", Identifier, efficiencyRatio, speedRatio);
            }
            formulaHelper.AddComment("END of Variable allocation");
            formulaHelper.AddRegionEnd("Variable allocation");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Cycle based computations");
            formulaHelper.AddComment("START of Computing the cycle based signals");
            {
                // Derived A torque is measured B torque divided by the torque ratio. For example,
                // 45 Nm / 0.45 = 100 Nm, which undoes the multiplication in CreateFormulas_Output.
                torque = formulaHelper.AddDivide($"{identifier}.{prefix}.M", identifier,
                    torqueSource,
                    torqueRatio);
                torque_mean = formulaHelper.AddAverageMean(torque, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput,
                    Diagram?.AverageBesselCompensationFormulaInput);
                torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);

                // Derived A speed is measured B speed divided by the speed ratio. For example,
                // 2000 RPM / 2 = 1000 RPM.
                speed = formulaHelper.AddDivide($"{identifier}.{prefix}.n", identifier,
                    speedSource,
                    speedRatio);
                speed_mean = formulaHelper.AddAverageMean(speed, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier,
                        Diagram?.AverageTimeFormulaInput,
                        Diagram?.AverageSamplesFormulaInput,
                        Diagram?.AverageBesselCompensationFormulaInput);
                speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);

                // The instantaneous signals are divided by the same ratios as their cycle-based
                // counterparts.
                if (torqueInstSource != null)
                    torqueInst = formulaHelper.AddDivide($"{identifier}.{prefix}.M_inst", identifier,
                        torqueInstSource,
                        torqueRatio);
                if (speedInstSource != null)
                    speedInst = formulaHelper.AddDivide($"{identifier}.{prefix}.n_inst", identifier,
                        speedInstSource,
                        speedRatio);
            }
            formulaHelper.AddComment("END of Computing the cycle based signals");
            formulaHelper.AddRegionEnd("Cycle based computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            {
                formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

                // As on the B side, A power is computed from the derived torque and speed.
                IPWFormulaInput internalSpeedRPM =
                    formulaHelper.CreateDivide(speed, 60);

                intermediateResults.Add(internalSpeedRPM);

                activePower = formulaHelper.AddMultiplication(
                    $"{identifier}.{prefix}.P_mech",
                    identifier,
                    new FormulaNumericalInput(2),
                    formulaHelper.CreatePI(),
                    torque,
                    internalSpeedRPM);

                activePower_mean = formulaHelper.AddAverageMean(activePower, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput,
                    Diagram?.AverageBesselCompensationFormulaInput);
                activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);
            }
            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddRegionEnd("Power computations");

            // The derived A side gets null ripple outputs, just like the derived B side.
            IPWFormulaInput x = null;
            torqueRipple_mean = torqueRipple_max = torqueRipple_min = torqueRipple_rel = x;
            torqueRipple_abs = null;

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

            torque.SignalType = PWSignalType.TorqueChannel;
            speed.SignalType = PWSignalType.SpeedChannel;

            if (torqueInst != null)
                torqueInst.SignalType = PWSignalType.TorqueChannel_Raw;
            if (speedInst != null)
                speedInst.SignalType = PWSignalType.SpeedChannel_Raw;

            activePower.SignalType = PWSignalType.P_Mech;

            // The A-side derivation hands back the shared list just as the other builders do.
            StoreFormula(ref _intermediates, intermediateResults, formulaHelper);
        }

        /// <summary>
        /// Side builder for digital torque and analog speed. Torque is the TC average of the raw
        /// digital alias, speed is the per-cycle mean of the analog alias, and instantaneous torque
        /// is computed over the cycle master.
        /// </summary>
        private void CreateFormulasDigitalTorqueAnalogSpeed(
            GenericFormulaHelper formulaHelper,
            string formulaVersionInformation,
            string identifier,
            string prefix,
            IPWFormulaInput cycleInput,
            IPWFormulaInput Cycle_Master_inst,
            IPWFormulaInput torqueChannel,
            IPWFormulaInput speedChannel,
            out IPWFormulaInput activePower,
            out IPWFormulaInput torque,
            out IPWFormulaInput speed,
            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput speedRaw,
            out IPWFormulaInput torqueInst,
            out IPWFormulaInput activePower_mean,
            out IPWFormulaInput torque_mean,
            out IPWFormulaInput speed_mean,
            out IPWFormulaInput activePower_stddev,
            out IPWFormulaInput torque_stddev,
            out IPWFormulaInput speed_stddev,
            out IPWFormulaInput activePower_fluctuation_mean,
            out IPWFormulaInput torque_fluctuation_mean,
            out IPWFormulaInput speed_fluctuation_mean,
            out IPWFormulaInput activePower_fluctuation_stddev,
            out IPWFormulaInput torque_fluctuation_stddev,
            out IPWFormulaInput speed_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean,
            out IPWFormulaInput torqueRipple_max,
            out IPWFormulaInput torqueRipple_min,
            out IPWFormulaInput torqueRipple_rel,
            out IPWFormulaInput torqueRipple_abs)
        {
            // The intermediates list is shared with the derived-side builder of the same build.
            var intermediateResults = _intermediates;

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment($"BLOCK formulas Mechanical gearbox {formulaVersionInformation}");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Variable allocation");
            formulaHelper.AddComment("START of Variable allocation");
            // Declared outside the block so its properties can be set after the ripple formulas.
            IPWFormulaInput torque_Raw_Pulse_External;
            {
                // Both raw aliases are published under identifier.prefix, so both M_raw and n_raw
                // exist in this mode.
                torqueRaw = formulaHelper.AddAlias($"{identifier}.{prefix}.M_raw", identifier, torqueChannel);
                speedRaw = formulaHelper.AddAlias($"{identifier}.{prefix}.n_raw", identifier, speedChannel);

                // Only the torque pulse subchannel is needed here, because speed is analog.
                IPWFormulaInput torque_Raw_Pulse = (torqueChannel as IPWDigitalTorqueChannel)?.Raw_Pulse_Channel as IPWFormulaInput;

                // A string-based torque channel without a pulse subchannel gets one by name
                // substitution with Torque_Raw.
                if (torqueChannel is FormulaStringInput)
                {
                    if (torque_Raw_Pulse == null)
                        torque_Raw_Pulse = new FormulaReplaceNameStringInput(torqueChannel, "Torque_Raw");
                }

                torque_Raw_Pulse_External = formulaHelper.AddAlias($"{identifier}.{prefix}.Torque_Raw", identifier, torque_Raw_Pulse);
            }
            formulaHelper.AddComment("END of Variable allocation");
            formulaHelper.AddRegionEnd("Variable allocation");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Cycle based computations");
            formulaHelper.AddComment("START of Computing the cycle based signals");
            {
                // Torque uses the TC average like the all-digital builder.
                torque = formulaHelper.AddCycleTCAverage($"{identifier}.{prefix}.M", identifier, torqueRaw, cycleInput);
                torque_mean = formulaHelper.AddAverageMean(torque, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier,
                        Diagram?.AverageTimeFormulaInput,
                        Diagram?.AverageSamplesFormulaInput,
                        Diagram?.AverageBesselCompensationFormulaInput);
                torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);

                // Speed uses the per-cycle mean like the all-analog builder.
                speed = formulaHelper.AddCycleMean($"{identifier}.{prefix}.n", identifier, speedRaw, cycleInput);
                speed_mean = formulaHelper.AddAverageMean(speed, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier,
                        Diagram?.AverageTimeFormulaInput,
                        Diagram?.AverageSamplesFormulaInput,
                        Diagram?.AverageBesselCompensationFormulaInput);
                speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);

                // Instantaneous torque is computed over the cycle master instants. No
                // instantaneous speed is created in this mode.
                torqueInst = formulaHelper.AddCycleTCAverage($"{identifier}.{prefix}.M_inst", identifier, torqueRaw,
                    Cycle_Master_inst);
            }
            formulaHelper.AddComment("END of Computing the cycle based signals");
            formulaHelper.AddRegionEnd("Cycle based computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            {
                formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

                IPWFormulaInput internalSpeedRPM =
                    formulaHelper.CreateDivide(speed, 60);

                // The speed/60 helper goes into the shared intermediates, like in the other side
                // builders.
                intermediateResults.Add(internalSpeedRPM);

                activePower = formulaHelper.AddMultiplication(
                    $"{identifier}.{prefix}.P_mech",
                    identifier,
                    new FormulaNumericalInput(2),
                    formulaHelper.CreatePI(),
                    torque,
                    internalSpeedRPM);

                activePower_mean = formulaHelper.AddAverageMean(activePower, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput,
                    Diagram?.AverageBesselCompensationFormulaInput);
                activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);
            }
            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddRegionEnd("Power computations");

            // Ripple is computed from the raw digital torque and its TC-averaged cycle torque.
            AddTorqueRippleOperations(
                formulaHelper,
                this,
                $"{identifier}.{prefix}",
                identifier,
                torqueRaw,
                torque,
                cycleInput,
                _intermediates,
                out torqueRipple_mean,
                out torqueRipple_max,
                out torqueRipple_min,
                out torqueRipple_rel,
                out torqueRipple_abs);

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            {
                // The torque pulse alias gets an empty unit, a true flag, the torque color and a
                // factor of 1.0.
                GenericFormulaHelper.SetOperationProperties(
                    torque_Raw_Pulse_External,
                    string.Empty,
                    true,
                    PowerWizardColors.TORQUE_1,
                    1.0);
            }
            torque.SignalType = PWSignalType.TorqueChannel;
            speed.SignalType = PWSignalType.SpeedChannel;
            // Here torqueInst is marked TorqueChannel_Raw and the analog speedRaw alias is marked
            // SpeedChannel_Raw, since no instantaneous speed exists.
            torqueInst.SignalType = PWSignalType.TorqueChannel_Raw;
            speedRaw.SignalType = PWSignalType.SpeedChannel_Raw;
            activePower.SignalType = PWSignalType.P_Mech;

            StoreFormula(ref _intermediates, intermediateResults, formulaHelper);
        }

        /// <summary>
        /// Side builder for analog torque and digital speed. Torque is the per-cycle mean of the
        /// analog alias, speed is the cycle RPM of the y_mech alias, and instantaneous speed is
        /// computed over the cycle master.
        /// </summary>
        private void CreateFormulasAnalogTorqueDigitalSpeed(
           GenericFormulaHelper formulaHelper,
           string formulaVersionInformation,
           string identifier,
           string prefix,
           IPWFormulaInput cycleInput,
           IPWFormulaInput Cycle_Master_inst,
           IPWFormulaInput torqueChannel,
           IPWFormulaInput speedChannel,
           out IPWFormulaInput activePower,
           out IPWFormulaInput torque,
           out IPWFormulaInput speed,
           out IPWFormulaInput torqueRaw,
           out IPWFormulaInput y_mech,
           out IPWFormulaInput speedInst,
           out IPWFormulaInput activePower_mean,
           out IPWFormulaInput torque_mean,
           out IPWFormulaInput speed_mean,
           out IPWFormulaInput activePower_stddev,
           out IPWFormulaInput torque_stddev,
           out IPWFormulaInput speed_stddev,
           out IPWFormulaInput activePower_fluctuation_mean,
           out IPWFormulaInput torque_fluctuation_mean,
           out IPWFormulaInput speed_fluctuation_mean,
           out IPWFormulaInput activePower_fluctuation_stddev,
           out IPWFormulaInput torque_fluctuation_stddev,
           out IPWFormulaInput speed_fluctuation_stddev,
           out IPWFormulaInput torqueRipple_mean,
           out IPWFormulaInput torqueRipple_max,
           out IPWFormulaInput torqueRipple_min,
           out IPWFormulaInput torqueRipple_rel,
           out IPWFormulaInput torqueRipple_abs)
        {
            // Appends to the same shared intermediates list as the other side builders.
            var intermediateResults = _intermediates;

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment($"BLOCK formulas Motor shaft only {formulaVersionInformation}");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Variable allocation");
            formulaHelper.AddComment("START of Variable allocation");
            // The pulse aliases are declared outside the block so their properties can be set
            // after the ripple formulas.
            IPWFormulaInput rpm_A_External;
            IPWFormulaInput rpm_B_External;
            IPWFormulaInput rpm_Ref_External;
            {
                // The raw torque and the y_mech alias are published under identifier.prefix. No
                // n_raw alias exists in this mode.
                torqueRaw = formulaHelper.AddAlias($"{identifier}.{prefix}.M_raw", identifier, torqueChannel);
                y_mech = formulaHelper.AddAlias($"{identifier}.{prefix}.y_mech", identifier, speedChannel);

                // The three speed pulse subchannels are read only when the speed channel
                // implements the digital speed channel interface.
                IPWFormulaInput rpm_A = (speedChannel as IPWDigitalSpeedChannel)?.A_Pulse_Channel as IPWFormulaInput;
                IPWFormulaInput rpm_B = (speedChannel as IPWDigitalSpeedChannel)?.B_Pulse_Channel as IPWFormulaInput;
                IPWFormulaInput rpm_Ref = (speedChannel as IPWDigitalSpeedChannel)?.Ref_Pulse_Channel as IPWFormulaInput;

                // A string-based speed channel gets any missing pulse subchannels by name
                // substitution.
                if (speedChannel is FormulaStringInput)
                {
                    if (rpm_A == null)
                        rpm_A = new FormulaReplaceNameStringInput(speedChannel, "rpm_A");
                    if (rpm_B == null)
                        rpm_B = new FormulaReplaceNameStringInput(speedChannel, "rpm_B");
                    if (rpm_Ref == null)
                        rpm_Ref = new FormulaReplaceNameStringInput(speedChannel, "rpm_Ref");
                }

                rpm_A_External = formulaHelper.AddAlias($"{identifier}.{prefix}.rpm_A", identifier, rpm_A);
                rpm_B_External = formulaHelper.AddAlias($"{identifier}.{prefix}.rpm_B", identifier, rpm_B);
                rpm_Ref_External = formulaHelper.AddAlias($"{identifier}.{prefix}.rpm_Ref", identifier, rpm_Ref);
            }
            formulaHelper.AddComment("END of Variable allocation");
            formulaHelper.AddRegionEnd("Variable allocation");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Cycle based computations");
            formulaHelper.AddComment("START of Computing the cycle based signals");
            {
                // Analog torque is averaged per cycle, as in the all-analog builder.
                torque = formulaHelper.AddCycleMean($"{identifier}.{prefix}.M", identifier, torqueRaw, cycleInput);
                torque_mean = formulaHelper.AddAverageMean(torque, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier,
                        Diagram?.AverageTimeFormulaInput,
                        Diagram?.AverageSamplesFormulaInput,
                        Diagram?.AverageBesselCompensationFormulaInput);
                torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);

                // Speed is the cycle RPM of the y_mech alias, as in the all-digital builder.
                speed = formulaHelper.AddCycleRPM($"{identifier}.{prefix}.n", identifier, y_mech, cycleInput);
                speed_mean = formulaHelper.AddAverageMean(speed, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier,
                        Diagram?.AverageTimeFormulaInput,
                        Diagram?.AverageSamplesFormulaInput,
                        Diagram?.AverageBesselCompensationFormulaInput);
                speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);

                // Instantaneous speed is computed over the cycle master instants, which in this
                // mode come from the analog torque channel.
                speedInst = formulaHelper.AddCycleRPM($"{identifier}.{prefix}.n_inst", identifier, y_mech,
                    Cycle_Master_inst);
            }
            formulaHelper.AddComment("END of Computing the cycle based signals");
            formulaHelper.AddRegionEnd("Cycle based computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            {
                formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

                IPWFormulaInput internalSpeedRPM =
                    formulaHelper.CreateDivide(speed, 60);

                intermediateResults.Add(internalSpeedRPM);

                activePower = formulaHelper.AddMultiplication(
                    $"{identifier}.{prefix}.P_mech",
                    identifier,
                    new FormulaNumericalInput(2),
                    formulaHelper.CreatePI(),
                    torque,
                    internalSpeedRPM);

                activePower_mean = formulaHelper.AddAverageMean(activePower, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput);
                activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageSamplesFormulaInput,
                    Diagram?.AverageBesselCompensationFormulaInput);
                activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput);
                activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput);
            }
            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddRegionEnd("Power computations");

            // Ripple is computed from the raw analog torque and its per-cycle mean.
            AddTorqueRippleOperations(
                formulaHelper,
                this,
                $"{identifier}.{prefix}",
                identifier,
                torqueRaw,
                torque,
                cycleInput,
                _intermediates,
                out torqueRipple_mean,
                out torqueRipple_max,
                out torqueRipple_min,
                out torqueRipple_rel,
                out torqueRipple_abs);

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            {
                // The three speed pulse aliases get an empty unit, a true flag, the speed color
                // and a factor of 1.0.
                GenericFormulaHelper.SetOperationProperties(
                    rpm_A_External,
                    string.Empty,
                    true,
                    PowerWizardColors.RPM_1,
                    1.0);

                GenericFormulaHelper.SetOperationProperties(
                    rpm_B_External,
                    string.Empty,
                    true,
                    PowerWizardColors.RPM_1,
                    1.0);

                GenericFormulaHelper.SetOperationProperties(
                   rpm_Ref_External,
                   string.Empty,
                   true,
                   PowerWizardColors.RPM_1,
                   1.0);
            }
            // Here torqueRaw is marked TorqueChannel_Raw and speedInst is marked SpeedChannel_Raw,
            // while y_mech is marked SpeedChannel_Digital.
            torque.SignalType = PWSignalType.TorqueChannel;
            speed.SignalType = PWSignalType.SpeedChannel;
            y_mech.SignalType = PWSignalType.SpeedChannel_Digital;
            torqueRaw.SignalType = PWSignalType.TorqueChannel_Raw;
            speedInst.SignalType = PWSignalType.SpeedChannel_Raw;
            activePower.SignalType = PWSignalType.P_Mech;

            // The list is handed to StoreFormula after this side's additions, as in the other
            // builders.
            StoreFormula(ref _intermediates, intermediateResults, formulaHelper);
        }
    }
}
