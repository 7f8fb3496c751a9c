using System.Collections.Generic;

namespace Perception.PowerWizard.Data.Formula
{
    /// <summary>
    /// Keeps the real-time formulas whose results are stored although formulas of their kind are
    /// not stored by default (e.g. the fluctuation means and deviations).
    /// </summary>
    internal sealed class FormulaSettingUnblocker
    {
        static readonly FormulaSettingUnblocker s_instance = new FormulaSettingUnblocker();
        readonly HashSet<string> _unblocked = new HashSet<string>();

        public static FormulaSettingUnblocker Instance { get { return s_instance; } }

        /// <summary>
        /// Marks the formula with real-time expression <paramref name="realTimeExpression"/> as stored.
        /// </summary>
        public void UnblockStorage(string realTimeExpression)
        {
            if (!string.IsNullOrEmpty(realTimeExpression))
            {
                lock (_unblocked)
                {
                    _unblocked.Add(realTimeExpression);
                }
            }
        }
    }
}
