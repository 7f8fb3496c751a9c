/*
 * Abstract electrical measurement method that reports electrical measuring-unit settings, keeps
 * current-transformer calibration times, and stores DQ0 and space-vector options that are saved
 * and restored through serialization. The span and filter properties read the configured setup:
 * the filter values come from the first current or voltage channel, and NaN or None is returned
 * when there is no setup or no channel. Both constructors first fill the calibration times through
 * the abstract InitializeCalibrationTime. The deserializing constructor then restores saved
 * options, and any key that is missing keeps the field's current value as its default.
 * DisposeInternal removes the change handlers from mechanical connectors, speed channels, RT
 * formulas and channels before it calls the base disposal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.FormulaDatabase;
using Perception.Interfaces;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;
using Perception.SensorManagement;
using Perception.SetpointData;

namespace Perception.PowerWizard.Data.MeasurementMethods;

/// <summary>
///     The electrical measurement method.
/// </summary>
internal abstract partial class ElectricalMeasurementMethod : MeasurementMethod, IPWElectricalMeasurementMethod,
    IMUSettingsElectrical, IMUUserSettingsElectrical
{
    /// <summary>
    /// The default calibration time is NaN, and NaN is not equal to anything, not even itself, so
    /// code that looks for this default must use double.IsNaN instead of ==.
    /// </summary>
    protected const double CTTDEFAULTCALTIME = double.NaN;
    /// <summary>
    /// These strings are the keys used in the serialized data; if one is renamed, values saved
    /// under the old key are no longer found and the field falls back to its default.
    /// </summary>
    private const string serMUUserSettings_CTCalibrationTimes = "ElectricalMeasurementMethod.CTCalibrationTimes";

    private const string serMUUserSettings_ShareCalibrationTime = "ElectricalMeasurementMethod.ShareCalibrationTime";

    private const string serDQ0Settings_IsMechanicalReferenceAngle =
        "ElectricalMeasurementMethod.IsMechanicalReferenceAngle";

    private const string serDQ0Settings_SelectedMechanicalConnector =
        "ElectricalMeasurementMethod.SelectedMechanicalConnector";

    /// <summary>
    /// The stored key text is the one written here, so it must not be changed to match the
    /// constant's name.
    /// </summary>
    private const string serDQ0Settings_SelectedOtherFormula = "ElectricalMeasurementMethod.SelectedUserFormula";

    private const string serDQ0Settings_AlignAxis = "ElectricalMeasurementMethod.AlignAxis";

    private const string serDQ0Settings_ComputeDQVoltages = "ElectricalMeasurementMethod.ComputeDQVoltages";

    private const string serDQ0Settings_ComputeDQCurrents = "ElectricalMeasurementMethod.ComputeDQCurrents";

    private const string serDQ0Settings_ComputeZeroCurrents = "ElectricalMeasurementMethod.ComputeZeroCurrents";

    private const string serDQ0Settings_ComputeZeroVoltages = "ElectricalMeasurementMethod.ComputeZeroVoltages";

    private const string serDQ0Settings_ComputeMean = "ElectricalMeasurementMethod.ComputeMean";

    private const string serSpaceVectorSettings_CalculateCurrentAlpha =
        "ElectricalMeasurementMethod.CalculateCurrentAlpha";

    private const string serSpaceVectorSettings_CalculateCurrentBeta =
        "ElectricalMeasurementMethod.CalculateCurrentBeta";

    private const string serSpaceVectorSettings_CalculateCurrentAngle =
        "ElectricalMeasurementMethod.CalculateCurrentAngle";

    private const string serSpaceVectorSettings_CalculateVoltageAngle =
        "ElectricalMeasurementMethod.CalculateVoltageAngle";

    /// <summary>
    /// Filled by InitializeCalibrationTime, by deserialization, or with a new list through the
    /// CTCalibrationTimes interface setter.
    /// </summary>
    protected IReadOnlyList<double> m_CTCalibrationTime;

    /// <summary>
    /// Nullable, so it holds one of three states (null, true or false), and it is stored and
    /// serialized as it is.
    /// </summary>
    private bool? m_ShareCalibrationTime;

    protected IPWFormulaInput _cycleFreq;

    private readonly object _lock = new();

    private IReadOnlyList<IPWChannel> _currentChannels;

    private bool _calculateCurrentAlpha = true;

    private bool _calculateCurrentAngle;

    private bool _calculateCurrentBeta = true;

    private bool _calculateVoltageAngle;

    private IPWFormulaInput _current_Sum_Squares;

    private IPWFormulaInput _currents_sum;

    private IPWFormulaInput _currents_fund_sum;

    /// <summary>
    /// Each entry pairs a connector with its speed channel, so that disposal can remove the
    /// handlers from both.
    /// </summary>
    private List<(IPWMeasurementPoint MechConnector, IPWDigitalSpeedChannel SpeedChannel)> _allMechanicalConnectors;

    /// <summary>
    /// These field initializers are the defaults that stay in place when deserialization finds no
    /// saved value or skips the DQ0 or space-vector block.
    /// </summary>
    private bool _isMechanicalReferenceSignal = true;

    private bool _isInvalidSetup;

    private InvalidDQ0SetupReason _invalidDq0SetupReason;

    private IMechanicalConnectorProperties _selectedMechanicalConnectorProperties;

    private List<IMechanicalConnectorProperties> _validMechanicalConnectors;

    private IPWFormulaOperation _selectedOtherFormula;

    private bool _alignAxis;
    private List<IPWFormulaOperation> _allOtherAngleFormulas;

    private IPWFormulaInput _voltages_sum;

    private IPWFormulaInput _voltages_fund_sum;

    private bool _computeDqCurrents = true;

    private bool _computeDqVoltages;

    private bool _computeZeroCurrents;

    private bool _computeZeroVoltages;
    private bool _computeMean = true;

    private IPWFormulaInput _powers_instant_sum;
    private IPWFormulaInput _powers_active_sum;
    private IPWFormulaInput _powers_apparent_sum;
    private IPWFormulaInput _powers_reactive_sum;

    /// <summary>
    /// Some of these lists are internal or protected, so other classes in the assembly or derived
    /// methods may read or fill them directly.
    /// </summary>
    internal List<IPWFormulaInput> _currents_rms = new();
    private List<IPWFormulaInput> _currents_mean = new();
    internal List<IPWFormulaInput> _currents_fund = new();
    private List<IPWFormulaInput> _voltages_fund = new();
    private List<IPWFormulaInput> _currents_ha = new();
    private List<IPWFormulaInput> _voltages_ha = new();

    internal List<IPWFormulaInput> _voltages_rms = new();
    internal List<IPWFormulaInput> _voltages_mean = new();
    private List<IPWFormulaInput> _powers_instant = new();
    protected List<IPWFormulaInput> _powers_active = new();
    private List<IPWFormulaInput> _powers_apparent = new();
    private List<IPWFormulaInput> _intermediates = new();
    private List<IPWFormulaInput> _powers_reactive = new();
    private List<IPWFormulaInput> _lambdas = new();
    private List<IPWFormulaInput> _cos_phi_funds = new();
    private List<IPWFormulaInput> _phi_funds = new();
    private List<IPWFormulaInput> _angles_to_u1 = new();
    private List<IPWFormulaInput> _powers_fundamental_active = new();
    private List<IPWFormulaInput> _powers_harmonic_active = new();

    private IPWFormulaInput _min_fund_frequency_alias;
    internal IPWFormulaInput _min_fundrms_frequency_alias;

    private IPWFormulaInput _i_alpha;
    private IPWFormulaInput _i_beta;

    private IPWFormulaInput _y_electr_i;
    private IPWFormulaInput _y_electr_u;

    private IPWFormulaInput _i_direct;
    private IPWFormulaInput _i_quadrature;
    private IPWFormulaInput _i_zero;
    private IPWFormulaInput _u_direct;
    private IPWFormulaInput _u_quadrature;
    private IPWFormulaInput _u_zero;
    private IPWFormulaInput _y_mech_npp;
    private IPWFormulaInput _i_direct_mean;
    private IPWFormulaInput _i_quadrature_mean;
    private IPWFormulaInput _i_zero_mean;
    private IPWFormulaInput _u_direct_mean;
    private IPWFormulaInput _u_quadrature_mean;
    private IPWFormulaInput _u_zero_mean;
    private IPWFormulaInput _ha_rated_fund_frequency_alias;
    private IPWFormulaInput _power_fundamental;
    private IPWFormulaInput _power_harmonic;
    private IPWFormulaInput _voltage_harmonic_sum;
    private IPWFormulaInput _current_harmonic_sum;
    private IPWFormulaInput _currents_sum_mean;
    private IPWFormulaInput _voltages_sum_mean;
    private IPWFormulaInput _powers_active_sum_mean;
    private IPWFormulaInput _powers_active_sum_stddev;
    private IPWFormulaInput _powers_apparent_sum_mean;
    private IPWFormulaInput _powers_reactive_sum_mean;
    private IPWFormulaInput _currents_fund_sum_mean;
    private IPWFormulaInput _voltages_fund_sum_mean;
    private IPWFormulaInput _powers_active_fluctuation_sum_mean;
    private IPWFormulaInput _powers_active_fluctuation_sum_stddev;
    private List<IPWFormulaInput> _currents_rms_harmonic = new();
    private List<IPWFormulaInput> _voltages_rms_harmonic = new();
    private List<IPWFormulaInput> _currents_rms_mean = new();
    private List<IPWFormulaInput> _currents_mean_mean = new();
    private List<IPWFormulaInput> _voltages_rms_mean = new();
    private List<IPWFormulaInput> _voltages_mean_mean = new();
    protected List<IPWFormulaInput> _powers_active_mean = new();
    private List<IPWFormulaInput> _powers_active_stddev = new();
    private List<IPWFormulaInput> _powers_apparent_mean = new();
    private List<IPWFormulaInput> _powers_reactive_mean = new();
    private List<IPWFormulaInput> _lambdas_mean = new();
    private List<IPWFormulaInput> _cos_phi_funds_mean = new();
    private List<IPWFormulaInput> _phi_funds_mean = new();
    private List<IPWFormulaInput> _angles_to_u1_mean = new();
    private List<IPWFormulaInput> _currents_fund_mean = new();
    private List<IPWFormulaInput> _voltages_fund_mean = new();
    private List<IPWFormulaInput> _powers_active_fluctuation_mean = new();
    private List<IPWFormulaInput> _powers_active_fluctuation_stddev = new();
    private bool _store_p = true;

    /// <summary>
    ///     Initialize Calibration Time.
    /// </summary>
    protected abstract void InitializeCalibrationTime();

    /// <summary>
    /// The setter compares by reference. Assigning the same list instance again, even after
    /// changing its contents, does not run ValidateSensorsForMU, while a new list with equal
    /// contents does.
    /// </summary>
    IReadOnlyList<double> IMUUserSettingsElectrical.CTCalibrationTimes
    {
        get => m_CTCalibrationTime;
        set
        {
            // Only a different instance replaces the stored list and triggers sensor validation.
            if (!ReferenceEquals(m_CTCalibrationTime, value))
            {
                m_CTCalibrationTime = value;
                ValidateSensorsForMU();
            }
        }
    }

    /// <summary>
    /// The value is stored without any validation or follow-up call.
    /// </summary>
    bool? IMUUserSettingsElectrical.ShareCalibrationTime
    {
        get => m_ShareCalibrationTime;
        set => m_ShareCalibrationTime = value;
    }

    /// <summary>
    /// The pattern test also fails on a null setup, so both a missing setup and a non-electrical
    /// setup give NaN.
    /// </summary>
    double IMUSettingsElectrical.VoltageSpan => ConfigSetup is IPWElectricalConfigSetup setup
        ? setup.VoltageSpan
        : double.NaN;

    double IMUSettingsElectrical.CurrentSpan => ConfigSetup is IPWElectricalConfigSetup setup
        ? setup.CurrentSpan
        : double.NaN;

    /// <summary>
    /// Only the first current channel is consulted. For example, with channels whose filter
    /// frequencies are 10 and 20, the value returned is 10.
    /// </summary>
    double IMUSettingsElectrical.CurrentFilterFrequency
    {
        get
        {
            if (ConfigSetup == null)
            {
                return double.NaN;
            }

            // Either a null result or an empty channel list leads to NaN, so the [0] index below
            // is always in range.
            IReadOnlyList<IPWChannel> currentChannels = ConfigSetup.GetChannels(PWChannelType.Current);
            if (currentChannels == null || currentChannels.Count == 0)
            {
                return double.NaN;
            }

            return currentChannels[0].FilterFrequency;
        }
    }

    /// <summary>
    /// Falls back to PWFilterTypes.None in the same cases where the frequency property returns NaN.
    /// </summary>
    PWFilterTypes IMUSettingsElectrical.CurrentFilterType
    {
        get
        {
            if (ConfigSetup == null)
            {
                return PWFilterTypes.None;
            }

            IReadOnlyList<IPWChannel> currentChannels = ConfigSetup.GetChannels(PWChannelType.Current);
            if (currentChannels == null || currentChannels.Count == 0)
            {
                return PWFilterTypes.None;
            }

            return currentChannels[0].FilterType;
        }
    }

    /// <summary>
    /// Mirrors CurrentFilterFrequency but reads the voltage channels.
    /// </summary>
    double IMUSettingsElectrical.VoltageFilterFrequency
    {
        get
        {
            if (ConfigSetup == null)
            {
                return double.NaN;
            }

            IReadOnlyList<IPWChannel> voltageChannels = ConfigSetup.GetChannels(PWChannelType.Voltage);
            if (voltageChannels == null || voltageChannels.Count == 0)
            {
                return double.NaN;
            }

            return voltageChannels[0].FilterFrequency;
        }
    }

    /// <summary>
    /// Mirrors CurrentFilterType but reads the voltage channels.
    /// </summary>
    PWFilterTypes IMUSettingsElectrical.VoltageFilterType
    {
        get
        {
            if (ConfigSetup == null)
            {
                return PWFilterTypes.None;
            }

            IReadOnlyList<IPWChannel> voltageChannels = ConfigSetup.GetChannels(PWChannelType.Voltage);
            if (voltageChannels == null || voltageChannels.Count == 0)
            {
                return PWFilterTypes.None;
            }

            return voltageChannels[0].FilterType;
        }
    }

    /// <summary>
    /// Exposed read-only through IMUSettingsElectrical.BurdenResistors; the setter is private to
    /// this class.
    /// </summary>
    private IReadOnlyList<IBaseSensor> BurdenResistorsMU { get; set; }

    IReadOnlyList<IBaseSensor> IMUSettingsElectrical.BurdenResistors => BurdenResistorsMU;

    /// <summary>
    /// Builds a new list on every read, with one entry for each returned channel, so an index in
    /// the result matches the channel index.
    /// </summary>
    IReadOnlyList<double> IMUSettingsElectrical.CurrentChannelAmplifierSpans
    {
        get
        {
            List<double> spans = new();
            // The second argument (true) is passed to GetChannels; a null result leaves the list
            // empty.
            IReadOnlyList<IPWChannel> currentChannels = ConfigSetup.GetChannels(PWChannelType.Current, true);
            if (currentChannels != null)
            {
                foreach (IPWChannel currentChannel in currentChannels)
                {
                    // Channels that are not IPWCurrentChannel add NaN instead of being skipped.
                    // For example, a current channel followed by another channel kind gives [span,
                    // NaN].
                    spans.Add(currentChannel is IPWCurrentChannel channel ? channel.AmplifierSpan : double.NaN);
                }
            }

            return spans;
        }
    }

    private IReadOnlyList<IPWChannel> _voltageChannels;
    private RTFormulas _rtFormulas;
    /// <summary>
    /// A pair of strings restored from the serialized selection of the other formula; only the
    /// deserializing constructor sets it here.
    /// </summary>
    private (string scope, string name) _savedOtherFormula;

    /// <summary>
    ///     Initializes a new instance of the <see cref="ElectricalMeasurementMethod" /> class.
    /// </summary>
    /// <param name="measurementMethodInfo">The measurement method info.</param>
    /// <param name="powerWizardChannelManager">The power wizard channel manager.</param>
    /// <param name="parent">The parent.</param>
    /// <param name="setupRequirements">The setup requirements.</param>
    public ElectricalMeasurementMethod(IPWMeasurementMethodInfo measurementMethodInfo,
        IPWHardwareManager powerWizardChannelManager,
        IPWMeasurementPoint parent, IPWConfigurationSetupRequirements setupRequirements) : base(measurementMethodInfo,
        powerWizardChannelManager, parent, setupRequirements)
    {
        // This is a virtual call from a constructor, so an override runs before the derived
        // class's constructor body. Derived fields that are set there are still unassigned at this
        // point.
        InitializeCalibrationTime();
        // Property changes are hooked only when DQ0 settings exist, and disposal removes the hook.
        if (DQ0Settings != null)
        {
            this.HookPropertyChanged(OnThisChanged);
        }

        // Runs whether or not DQ0 settings exist.
        ValidateDQ0Settings();
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ElectricalMeasurementMethod" /> class.
    /// </summary>
    /// <param name="info">The info.</param>
    /// <param name="context">The context.</param>
    protected ElectricalMeasurementMethod(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        // m_CTCalibrationTime is still null when used here as the default, so a missing key
        // returns null, and the check below then fills in the defaults.
        m_CTCalibrationTime =
            SerializationHelper.GetValue(info, serMUUserSettings_CTCalibrationTimes, m_CTCalibrationTime);
        if (m_CTCalibrationTime == null)
        {
            InitializeCalibrationTime();
        }

        m_ShareCalibrationTime =
            SerializationHelper.GetValue(info, serMUUserSettings_ShareCalibrationTime, m_ShareCalibrationTime);

        // DQ0 options are read only when DQ0Settings is present; otherwise the field initializers
        // stay, for example with DQ0 currents computed and DQ0 voltages not computed.
        if (DQ0Settings != null)
        {
            _isMechanicalReferenceSignal = SerializationHelper.GetValue(info,
                serDQ0Settings_IsMechanicalReferenceAngle, _isMechanicalReferenceSignal);
            _selectedMechanicalConnectorProperties = SerializationHelper.GetValue(info,
                serDQ0Settings_SelectedMechanicalConnector, _selectedMechanicalConnectorProperties);
            object savedOtherFormula = null;
            // The stored object is either an RTFormula or a tuple of two strings, and each is
            // turned into the pair of strings.
            savedOtherFormula = SerializationHelper.GetValue(info, serDQ0Settings_SelectedOtherFormula, savedOtherFormula);
            if (savedOtherFormula != null)
            {
                if (savedOtherFormula is RTFormula formula)
                {
                    string scope = "";
                    // A scope is built only when the formula name equals its channel entry name.
                    // For example, "X" and "X" give the scope "RTFormulas.X", while different
                    // names leave the scope empty.
                    if (string.Equals(formula.Name, formula.ChannelEntryName))
                    {
                        scope = "RTFormulas." + formula.ChannelEntryName;
                    }

                    _savedOtherFormula = (formula.Name, scope);
                }
                else
                {
                    // An unboxing cast, which throws InvalidCastException if the stored object is
                    // neither an RTFormula nor a (string, string) tuple.
                    _savedOtherFormula = ((string, string))savedOtherFormula;
                }
            }

            _alignAxis = SerializationHelper.GetValue(info, serDQ0Settings_AlignAxis, _alignAxis);

            _computeDqVoltages = SerializationHelper.GetValue(info, serDQ0Settings_ComputeDQVoltages, _computeDqVoltages);

            _computeDqCurrents = SerializationHelper.GetValue(info, serDQ0Settings_ComputeDQCurrents, _computeDqCurrents);

            _computeZeroCurrents = SerializationHelper.GetValue(info, serDQ0Settings_ComputeZeroCurrents,
                    _computeZeroCurrents);

            _computeZeroVoltages = SerializationHelper.GetValue(info, serDQ0Settings_ComputeZeroVoltages,
                    _computeZeroVoltages);

            _computeMean =
                    SerializationHelper.GetValue(info, serDQ0Settings_ComputeMean, _computeMean);
            // The hook is attached after the fields are restored; the fields are written directly,
            // so restoring them raises no property change.
            this.HookPropertyChanged(OnThisChanged);
        }

        // Space-vector flags are restored only when SpaceVectorSettings exists; otherwise the
        // alpha and beta flags stay true and the angle flags stay false.
        if (SpaceVectorSettings != null)
        {
            _calculateCurrentAlpha = SerializationHelper.GetValue(info,
                serSpaceVectorSettings_CalculateCurrentAlpha, _calculateCurrentAlpha);
            _calculateCurrentBeta = SerializationHelper.GetValue(info,
                serSpaceVectorSettings_CalculateCurrentBeta, _calculateCurrentBeta);
            _calculateCurrentAngle = SerializationHelper.GetValue(info,
                serSpaceVectorSettings_CalculateCurrentAngle, _calculateCurrentAngle);
            _calculateVoltageAngle = SerializationHelper.GetValue(info,
                serSpaceVectorSettings_CalculateVoltageAngle, _calculateVoltageAngle);
        }
    }

    /// <summary>
    ///     Disposes the dispose internal.
    /// </summary>
    /// <param name="disposing">The disposing.</param>
    protected override void DisposeInternal(bool disposing)
    {
        // Handlers are removed only on explicit disposal; finalizer-path disposal (disposing
        // false) goes straight to the base.
        if (disposing)
        {
            if (_allMechanicalConnectors != null)
            {
                // Each tuple gives both the connector and its speed channel, each with its own
                // handler.
                foreach ((IPWMeasurementPoint mp, IPWDigitalSpeedChannel ds) in _allMechanicalConnectors)
                {
                    (ds as INotifyPropertyChanged).UnhookPropertyChanged(OnSpeedChannelPropertyChanged);
                    (mp as INotifyPropertyChanged).UnhookPropertyChanged(OnMechanicalConnectorPropertyChanged);
                }
            }

            // Matches the OnThisChanged hook that either constructor may have added.
            this.UnhookPropertyChanged(OnThisChanged);
            if (_rtFormulas != null)
            {
                // The RT formula line-change subscription exists only when _rtFormulas has been
                // set.
                _rtFormulas.LinesPropertiesChanged -= RtFormulas_LinesChanged;
            }

            // Current and voltage channels share the single handler
            // OnCurrentVoltageChannelChanged, so both lists must be unhooked.
            if (_currentChannels != null)
            {
                foreach (IPWChannel channel in _currentChannels)
                {
                    (channel as INotifyPropertyChanged).UnhookPropertyChanged(OnCurrentVoltageChannelChanged);
                }
            }

            if (_voltageChannels != null)
            {
                foreach (IPWChannel channel in _voltageChannels)
                {
                    (channel as INotifyPropertyChanged).UnhookPropertyChanged(OnCurrentVoltageChannelChanged);
                }
            }
        }

        // The base disposal runs last, after this class has removed all of its handlers.
        base.DisposeInternal(disposing);
    }
}
