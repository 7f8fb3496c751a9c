/*
 * Provides shared power wizard helpers. One picks a minimum fundamental frequency from the
 * selected formulas and the current acquisition sample rate. The other turns an optional formula
 * value into its description text through a converter built on first use.
 */
using Perception.Core.Binding;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Perception.PowerWizard.Shared
{
    /// <summary>
    /// Helper methods for all PowerWizards
    /// </summary>
    internal static class PowerWizardHelpers
    {
        /// <summary>
        /// get min fundamental frequency corresponding to selected formulas and signal type
        /// </summary>
        /// <returns>NaN when no formula needing a min fundamental frequency is selected</returns>
        internal static double GetMinFundamentalFrequency(IReadOnlyList<PWOptionalFormulas> optionalFormulas, IPWHardwareManager hardwareManager, out List<PWOptionalFormulas> minFundamentalfrequencyFormulas)
        {
            // The out list is always assigned: it gets HilbertBased, then ZeroCrossingBased, when
            // they are selected, and it is empty exactly when NaN is returned. A null
            // optionalFormulas makes the LINQ Contains call throw ArgumentNullException.
            minFundamentalfrequencyFormulas = new List<PWOptionalFormulas>();
            if (optionalFormulas.Contains(PWOptionalFormulas.HilbertBased))
            {
                minFundamentalfrequencyFormulas.Add(PWOptionalFormulas.HilbertBased);
            }
            if (optionalFormulas.Contains(PWOptionalFormulas.ZeroCrossingBased))
            {
                minFundamentalfrequencyFormulas.Add(PWOptionalFormulas.ZeroCrossingBased);
            }

            if(minFundamentalfrequencyFormulas.Count == 0)
            {
                return double.NaN;
            }

            double? sampleRate = null;
            // With SlowPower selected only the slow rate is considered, even if fast rates exist;
            // a missing hardware manager or an empty rate list leaves sampleRate null and the
            // result 10.
            if (optionalFormulas.Contains(PWOptionalFormulas.SlowPower))
            {
                if (hardwareManager?.AvailableAcquisitionSampleRatesSlow?.Count > 0)
                {
                    sampleRate = hardwareManager?.AcquisitionSampleRateSlow;
                }
            }
            else if (hardwareManager?.AvailableAcquisitionSampleRatesFast?.Count > 0)
            {
                sampleRate = hardwareManager?.AcquisitionSampleRateFast;
            }

            if (sampleRate != null)
            {
                // Thresholds are strict: 4,000,001 gives 30, exactly 4,000,000 gives 20, and
                // 2,000,000 or less gives 10.
                if (sampleRate > 4000000)
                {
                    return 30;
                }
                if (sampleRate > 2000000)
                {
                    return 20;
                }
            }

            return 10;
        }

        private static EnumDescriptionTypeConverter<PWOptionalFormulas> s_OptionalFormulasFormatter;
        internal static string GetOptionalFormulaName(PWOptionalFormulas optionalFormula)
        {
            // The converter is created on the first call and reused after that.
            if (s_OptionalFormulasFormatter == null)
            {
                s_OptionalFormulasFormatter = new EnumDescriptionTypeConverter<PWOptionalFormulas>();
            }
            return s_OptionalFormulasFormatter.Convert(optionalFormula);
        }
    }
}
