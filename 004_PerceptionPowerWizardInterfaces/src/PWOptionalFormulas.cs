using Perception.Core.Binding;

namespace Perception.PowerWizard.Interfaces
{
    public enum PWOptionalFormulas
    {
        /// <summary>
        /// Display text comes from localized resources.
        /// </summary>
        [LocalizedDescriptionAttribute(nameof(Properties.Resources.PWOptionalFormulas_PhiAndCosPhi), typeof(Properties.Resources))]
        PhiAndCosPhi,
        [LocalizedDescriptionAttribute(nameof(Properties.Resources.PWOptionalFormulas_FundamentalRMS), typeof(Properties.Resources))]
        FundamentalRMS,
        [LocalizedDescriptionAttribute(nameof(Properties.Resources.PWOptionalFormulas_SpaceVectors), typeof(Properties.Resources))]
        SpaceVectors,
        [LocalizedDescriptionAttribute(nameof(Properties.Resources.PWOptionalFormulas_AnglesToFirstVoltage), typeof(Properties.Resources))]
        AnglesToFirstVoltage,
        [LocalizedDescriptionAttribute(nameof(Properties.Resources.PWOptionalFormulas_HarmonicAnlysis), typeof(Properties.Resources))]
        HarmonicAnlysis,
        [LocalizedDescriptionAttribute(nameof(Properties.Resources.PWOptionalFormulas_TorqueRipple), typeof(Properties.Resources))]
        TorqueRipple,
        [LocalizedDescriptionAttribute(nameof(Properties.Resources.PWOptionalFormulas_HarmonicsPowerAndRMS), typeof(Properties.Resources))]
        HarmonicsPowerAndRMS,
        [LocalizedDescriptionAttribute(nameof(Properties.Resources.PWOptionalFormulas_MU), typeof(Properties.Resources))]
        MeasurementUncertainty,
        [LocalizedDescriptionAttribute(nameof(Properties.Resources.PWOptionalFormulas_DQ0), typeof(Properties.Resources))]
        DQ0,
        PhiFundamentalAndCosPhi = PhiAndCosPhi,
        Phi_And_CosPhi_of_the_Fundamental = PhiAndCosPhi,
        RmsFundamental = FundamentalRMS,
        FundamentalValues = FundamentalRMS,
        SpaceVector = SpaceVectors,
        SpaceVectorAnalysis = SpaceVectors,
        SpaceVectorTransform = SpaceVectors,
        SpaceVectorTransformation = SpaceVectors,
        SpaceVectorTrans_alpha_beta = SpaceVectors,
        Angles_to_u = AnglesToFirstVoltage,
        HarmonicAnalysis = HarmonicAnlysis,
        Harmonic_Analysis = HarmonicAnlysis,
        HarmonicsAnalysis = HarmonicAnlysis,
        Harmonics = HarmonicAnlysis,
        PW_ELECTRICAL_ANALYSIS_HARMONICS = HarmonicAnlysis,
        TorqueRipplePerformance = TorqueRipple,
        Harmonic_Power_Rms_Full = HarmonicsPowerAndRMS,
        MeasurementUncertaintyAnalysis = MeasurementUncertainty,
        PW_MEASUREMENT_UNCERTAINTY_ANALYSIS = MeasurementUncertainty,
        MUSettings = MeasurementUncertainty,
        DQ0Transform = DQ0,
        DQ0Transformation = DQ0,
        DQ_0_Transformation = DQ0,
        DQ0TransformationOfFundamentalComponents = DQ0,
        SpaceVectorTrans_d_q = DQ0,
        OutputInDQ0 = DQ0,
        PW_ELECTRICAL_ANALYSIS_SUPERHARMONICS = 9,
        PW_MECHANICAL_ANALYSIS_POWER_HARMONICS = 10,
        PW_COMPONENT_SYMMETRICAL_ANALYSIS_POWER = 11,
        PW_DIRECT_TORQUE_CONTROL_0_SPEED = 12,
        ZeroBalancedMainMeter = 13,
        ReducedZeroBalancedMainMeter = 14,
        PlottableValues = 15,
        NSyncSlip = 16,
        LoadAngles = 17,
        ExtendedHarmonics = 18,
        ExtendedInharmonics = 19,
        AdditionalVoltageAndCurrentConditioning = 20,
        VoltageAndCurrentExtremes = 21,
        ActivePowerExtremes = 22,
        PhaseToPhaseFundamentalComponents = 23,
        PhaseToPhaseFundamentalValues = 24,
        PhaseToPhaseReactivePower = 25,
        PhaseToGroundFundamentalValues = 26,
        PhaseToGroundReactivePower = 27,
        HighFrequencyPowerRMS = 28,
        DCComponent = 29,
        GroundFundamental = 30,
        PostProcessingRMSMinimums = 31,
        Frequency = 32,
        PrimaryKVA = 33,
        Temperature = 34,
        FundamentalPF = 35,
        RealPower = 36,
        ThirdHarmonicPF = 37,
        VoltageTHD = 38,
        PhiOmega = 39,
        EffectiveValues = 40,
        FastPowerFormulas = 41,
        BaseFrequencyCurrent = 42,
        CBSensorData = 43,
        HilbertBased = 44,
        ZeroCrossingBased = 45,
        SlowPower = 46,
        GroupFluctuation = 47,
        VoltageFluctuation = 48,
        VoltageFactor = 49,
        Ext_LowerSampleRate = 77,
        PWOF_CustomFilter = 78,
    }
}
