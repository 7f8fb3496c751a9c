using Perception.Core.Binding;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Questions the power wizard asks of its mode enums.
    /// </summary>
    public static class EnumExtentions
    {
        /// <summary>
        /// True where the averaging runs in the real-time formula database (by time or by samples).
        /// </summary>
        public static bool IsRTFDBAveraging(this PWAveragingMode mode)
        {
            return mode == PWAveragingMode.RTFDBInterval || mode == PWAveragingMode.RTFDBSamples;
        }

        /// <summary>
        /// True where fluctuation statistics are computed (over a time window or a sample count).
        /// </summary>
        public static bool IsFluctuationEnabled(this PWFluctuationMode mode)
        {
            return mode == PWFluctuationMode.Interval || mode == PWFluctuationMode.Samples;
        }

        /// <summary>
        /// The display text of the optional formula.
        /// </summary>
        public static string GetOptionalFormulaName(this PWOptionalFormulas optionalFormula)
        {
            return new EnumDescriptionTypeConverter<PWOptionalFormulas>().Convert(optionalFormula);
        }
    }
}
