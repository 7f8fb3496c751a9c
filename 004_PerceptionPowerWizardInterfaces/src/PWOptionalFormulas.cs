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
        DQ0
    }
}
