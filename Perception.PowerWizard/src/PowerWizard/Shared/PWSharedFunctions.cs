/*
 * Holds trace colours for the wizard's channel kinds plus two helpers. One derives a minimum
 * fundamental frequency from the selected optional formulas and the current acquisition sample
 * rate. The other turns an optional-formula value into its display text through a cached enum
 * description converter.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Perception.Core.Binding;
using Perception.PowerWizard.Interfaces;
using Perception.UserKeysInterface;

namespace Perception.PowerWizard.Shared
{
    internal static class PowerWizardColors
    {
        internal static Color VOLTAGE_1 = Color.FromArgb(0, 0, 255);
        internal static Color VOLTAGE_2 = Color.FromArgb(0, 128, 255);
        internal static Color VOLTAGE_3 = Color.FromArgb(0, 160, 255);
        internal static Color VOLTAGE_4 = Color.FromArgb(0, 0, 0);
        internal static Color VOLTAGE_5 = Color.FromArgb(0, 0, 0);
        internal static Color VOLTAGE_6 = Color.FromArgb(0, 0, 0);

        internal static Color CURRENT_1 = Color.FromArgb(255, 0, 0);
        internal static Color CURRENT_2 = Color.FromArgb(204, 0, 0);
        internal static Color CURRENT_3 = Color.FromArgb(153, 0, 0);
        internal static Color CURRENT_4 = Color.FromArgb(0, 0, 0);
        internal static Color CURRENT_5 = Color.FromArgb(0, 0, 0);
        internal static Color CURRENT_6 = Color.FromArgb(0, 0, 0);

        internal static Color ANGLE_1 = Color.FromArgb(255, 215, 0);
        internal static Color ANGLE_2 = Color.FromArgb(255, 222, 111);

        internal static Color RPM_1 = Color.FromArgb(102, 161, 67);
        internal static Color RPM_2 = Color.FromArgb(112, 175, 73);

        internal static Color TORQUE_1 = Color.FromArgb(255, 0, 128);
        internal static Color TORQUE_2 = Color.FromArgb(112, 62, 158);

        internal static Color POWER_P_1 = Color.FromArgb(0, 255, 0);
        internal static Color POWER_P_2 = Color.FromArgb(0, 204, 0);
        internal static Color POWER_P_3 = Color.FromArgb(0, 153, 0);

        internal static Color POWER_S_1 = Color.FromArgb(255, 255, 0);
        internal static Color POWER_S_2 = Color.FromArgb(255, 255, 128);
        internal static Color POWER_S_3 = Color.FromArgb(255, 255, 160);

        internal static Color POWER_Q_1 = Color.FromArgb(135, 43, 226);
        internal static Color POWER_Q_2 = Color.FromArgb(164, 95, 233);
        internal static Color POWER_Q_3 = Color.FromArgb(187, 135, 239);

        internal static Color POWER_p_1 = Color.FromArgb(122, 122, 122);
        internal static Color POWER_p_2 = Color.FromArgb(153, 153, 153);
        internal static Color POWER_p_3 = Color.FromArgb(180, 180, 180);

        /// <summary>
        /// Static initializers run in textual order, so these get the active-power colours only
        /// because they sit below POWER_P_1 to POWER_P_3. Color is a struct, so these hold copies.
        /// </summary>
        internal static Color POWER_MECH_1 = POWER_P_1;
        internal static Color POWER_MECH_2 = POWER_P_2;
        internal static Color POWER_MECH_3 = POWER_P_3;
        internal static Color CYCLE_SETTING = Color.FromArgb(255, 255, 255);
        internal static Color CYCLE_SOURCE = Color.FromArgb(255, 255, 255);

        internal static Color LAMBDA = Color.FromArgb(255, 255, 255);
        internal static Color EFF = Color.FromArgb(255, 255, 255);
        internal static Color PHI = Color.FromArgb(255, 255, 255);
        internal static Color COSPHI = Color.FromArgb(255, 255, 255);
        internal static Color MIN_FUND_FREQUENCY = Color.FromArgb(255, 255, 255);
        internal static Color INSTANTANEOUS_TIME = Color.FromArgb(255, 255, 255);
        internal static Color POLEPAIRS = Color.FromArgb(255, 255, 255);

        internal static Color SPACEVECTOR_ALPHA = Color.FromArgb(255, 0, 0);
        internal static Color SPACEVECTOR_BETA = Color.FromArgb(255, 0, 0);
    }

    internal static class PowerWizardHelpers
    {
        private static EnumDescriptionTypeConverter<PWOptionalFormulas> s_OptionalFormulasFormatter;

        /// <summary>
        /// Returns NaN and an empty list when neither 100 Hz low-pass formula is selected.
        /// Otherwise the list names the selected ones and the result is 30, 20 or 10, chosen from
        /// the sample rate.
        /// </summary>
        internal static double GetMinFundamentalFrequency(
            IReadOnlyList<PWOptionalFormulas> optionalFormulas,
            IPWHardwareManager hardwareManager,
            out List<PWOptionalFormulas> minFundamentalfrequencyFormulas)
        {
            minFundamentalfrequencyFormulas = new List<PWOptionalFormulas>();

            if (optionalFormulas.Contains(PWOptionalFormulas.LowPassfilters_100Hz_Mechanical_Channels))
            {
                minFundamentalfrequencyFormulas.Add(PWOptionalFormulas.LowPassfilters_100Hz_Mechanical_Channels);
            }

            if (optionalFormulas.Contains(PWOptionalFormulas.LowPassfilters_100Hz_Electrical_Channels))
            {
                minFundamentalfrequencyFormulas.Add(PWOptionalFormulas.LowPassfilters_100Hz_Electrical_Channels);
            }

            if (minFundamentalfrequencyFormulas.Count == 0)
            {
                return double.NaN;
            }

            double? acquisitionSampleRate = null;

            // With this motor formula selected only the slow rate counts, and only if slow rates
            // are offered; otherwise only the fast rate counts. There is no fallback between them,
            // so this formula with no slow rates ends at the default.
            if (optionalFormulas.Contains(PWOptionalFormulas.General_BasicMotor_BrushlessDCMotor_BrushedDCMotor_Simple))
            {
                // A null hardware manager or rate list leaves the rate unset.
                if (hardwareManager?.AvailableAcquisitionSampleRatesSlow?.Count > 0)
                {
                    acquisitionSampleRate = hardwareManager?.AcquisitionSampleRateSlow;
                }
            }
            else if (hardwareManager?.AvailableAcquisitionSampleRatesFast?.Count > 0)
            {
                acquisitionSampleRate = hardwareManager?.AcquisitionSampleRateFast;
            }

            if (acquisitionSampleRate.HasValue)
            {
                // Thresholds are strict: 5,000,000 gives 30, 3,000,000 or exactly 4,000,000 gives
                // 20, and exactly 2,000,000 gives 10.
                if (acquisitionSampleRate.Value > 4000000)
                {
                    return 30.0;
                }
                if (acquisitionSampleRate.Value > 2000000)
                {
                    return 20.0;
                }
            }

            // Reached with no usable rate or with a rate of 2,000,000 or less.
            return 10.0;
        }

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
