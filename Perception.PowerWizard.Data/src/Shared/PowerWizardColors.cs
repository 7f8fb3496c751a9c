/*
 * Computes per-phase display colors by stepping one or more RGB channels from a first color toward
 * a last color, and holds fixed colors for other quantities. Each phase method divides the
 * first-to-last channel difference by totalPhases with integer division and adds that step once
 * per phase after the first. Phase 1 therefore gets the first color, and the last phase stays
 * short of the last color. A totalPhases of zero throws DivideByZeroException. A phase below 1 or
 * well past totalPhases can push a channel outside 0 to 255, where Color.FromArgb throws
 * ArgumentException.
 */
using Perception;
using System.Drawing;
using Perception.Core.Binding;
using Perception.PowerWizard.Interfaces;
using Perception.Controls;

namespace Perception.PowerWizard.Shared
{
    internal static class PowerWizardColors
    {
        #region "Colors"
        private static Color VOLTAGE_FIRST = Color.FromArgb(0, 0, 255);
        private static Color VOLTAGE_LAST = Color.FromArgb(0, 160, 255);
        private static Color CURRENT_FIRST = Color.FromArgb(255, 0, 0);
        private static Color CURRENT_LAST = Color.FromArgb(153, 0, 0);

        internal static Color ANGLE_1 = Color.FromArgb(255, 128, 0);
        internal static Color ANGLE_2 = Color.FromArgb(255, 128, 50);
        internal static Color RPM_1 = Color.FromArgb(102, 161, 67);
        internal static Color RPM_2 = Color.FromArgb(112, 175, 73);
        internal static Color TORQUE_1 = Color.FromArgb(255, 0, 128);
        internal static Color TORQUE_2 = Color.FromArgb(112, 62, 158);

        private static Color POWER_P_FIRST = Color.FromArgb(0, 255, 0);
        private static Color POWER_P_LAST = Color.FromArgb(0, 153, 0);
        private static Color POWER_S_FIRST = Color.FromArgb(255, 255, 0);
        private static Color POWER_S_LAST = Color.FromArgb(255, 255, 160);
        private static Color POWER_Q_FIRST = Color.FromArgb(135, 43, 226);
        private static Color POWER_Q_LAST = Color.FromArgb(187, 135, 239);
        private static Color POWER_p_FIRST = Color.FromArgb(122, 122, 122);
        private static Color POWER_p_LAST = Color.FromArgb(180, 180, 180);
        /// <summary>
        /// Static initializers run in textual order, so these calls see POWER_P_FIRST and
        /// POWER_P_LAST only because those fields are declared above; they give green 255, 221 and
        /// 187.
        /// </summary>
        internal static Color POWER_MECH_1 = PowerWizardColors.GetActivePowerNPhase(1, 3);
        internal static Color POWER_MECH_2 = PowerWizardColors.GetActivePowerNPhase(2, 3);
        internal static Color POWER_MECH_3 = PowerWizardColors.GetActivePowerNPhase(3, 3);

        internal static System.Drawing.Color GetVoltageNPhase(int phase, int totalPhases)
        {
            int R = 0;
            int B = 255;
            int GFrom = VOLTAGE_FIRST.G;
            int GTo = VOLTAGE_LAST.G;
            // Blue stays 255 and green steps from 0 toward 160; with 3 phases the step is 53,
            // giving green 0, 53 and 106.
            int diff = (GTo - GFrom) / totalPhases;
            int G = GFrom + diff * (phase - 1);
            return Color.FromArgb(R, G, B);
        }

        internal static System.Drawing.Color GetCurrentNPhase(int phase, int totalPhases)
        {
            int G = 0;
            int B = 0;
            int RFrom = CURRENT_FIRST.R;
            int RTo = CURRENT_LAST.R;
            // The step is -102 / 3 = -34, so three phases give red 255, 221 and 187.
            int diff = (RTo - RFrom) / totalPhases;
            int R = RFrom + diff * (phase - 1);
            return Color.FromArgb(R, G, B);
        }

        internal static System.Drawing.Color GetInstantaneousPowerNPhase(int phase, int totalPhases)
        {
            int R = 0;
            int G = 0;
            int B = 0;
            int First = POWER_p_FIRST.R;
            int Last = POWER_p_LAST.R;

            // All three channels share one grey level; 58 / 3 truncates to 19, giving 122, 141 and
            // 160.
            int diff = (Last - First) / totalPhases;
            int RGB = First + diff * (phase - 1);
            R = RGB;
            G = RGB;
            B = RGB;
            return Color.FromArgb(R, G, B);
        }

        internal static System.Drawing.Color GetActivePowerNPhase(int phase, int totalPhases)
        {
            int R = 0;
            int B = 0;
            int GFrom = POWER_P_FIRST.G;
            int GTo = POWER_P_LAST.G;

            int diff = (GTo - GFrom) / totalPhases;
            int G = GFrom + diff * (phase - 1);
            return Color.FromArgb(R, G, B);
        }

        internal static System.Drawing.Color GetApparentPowerNPhase(int phase, int totalPhases)
        {
            int R = 255;
            int G = 255;
            int BFrom = POWER_S_FIRST.B;
            int BTo = POWER_S_LAST.B;
            // Blue steps up from 0 with the same step of 53 for 3 phases, so phases run from
            // yellow toward pale yellow.
            int diff = (BTo - BFrom) / totalPhases;
            int B = BFrom + diff * (phase - 1);
            return Color.FromArgb(R, G, B);
        }

        internal static System.Drawing.Color GetReactivePowerNPhase(int phase, int totalPhases)
        {
            int RFrom = POWER_Q_FIRST.R;
            int RTo = POWER_Q_LAST.R;
            // Each channel gets its own truncated step; for 3 phases red, green and blue step by
            // 17, 30 and 4, so phase 2 is (152, 73, 230).
            int Rdiff = (RTo - RFrom) / totalPhases;

            int GFrom = POWER_Q_FIRST.G;
            int GTo = POWER_Q_LAST.G;
            int Gdiff = (GTo - GFrom) / totalPhases;

            int BFrom = POWER_Q_FIRST.B;
            int BTo = POWER_Q_LAST.B;
            int Bdiff = (BTo - BFrom) / totalPhases;

            int R = RFrom + Rdiff * (phase - 1);
            int B = BFrom + Bdiff * (phase - 1);
            int G = GFrom + Gdiff * (phase - 1);
            return Color.FromArgb(R, G, B);
        }

        /// <summary>
        /// Fixed colors that are not stepped per phase; all are white except the two space vector
        /// colors, which are red.
        /// </summary>
        internal static System.Drawing.Color CYCLE_SETTING = Color.FromArgb(255, 255, 255);
        internal static System.Drawing.Color CYCLE_SOURCE = Color.FromArgb(255, 255, 255);

        internal static System.Drawing.Color LAMBDA = Color.FromArgb(255, 255, 255);
        internal static System.Drawing.Color EFF = Color.FromArgb(255, 255, 255);
        internal static System.Drawing.Color GEARBOX_CONSTANT_SETTING = Color.FromArgb(255, 255, 255);

        internal static System.Drawing.Color PHI = Color.FromArgb(255, 255, 255);
        internal static System.Drawing.Color COSPHI = Color.FromArgb(255, 255, 255);
        internal static System.Drawing.Color MIN_FUND_FREQUENCY = Color.FromArgb(255, 255, 255);
        internal static System.Drawing.Color INSTANTANEOUS_TIME = Color.FromArgb(255, 255, 255);
        internal static System.Drawing.Color POLEPAIRS = Color.FromArgb(255, 255, 255);
        internal static System.Drawing.Color SPACEVECTOR_ALPHA = Color.FromArgb(255, 0, 0);
        internal static System.Drawing.Color SPACEVECTOR_BETA = Color.FromArgb(255, 0, 0);
        internal static System.Drawing.Color MECHANICAL_CONSTANT = Color.FromArgb(255, 255, 255);
        #endregion
    }
}
