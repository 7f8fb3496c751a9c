using System;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// The text a formula line is kept under in the mainframe: name, expression and unit, separated by
    /// tabs. Reading it back sets those fields of a line.
    /// </summary>
    internal static class RTFormulaParser
    {
        private const char SEPARATOR = '\t';

        internal static string GetStorageText(RTFormula formula)
        {
            return formula.Name + SEPARATOR + formula.Expression + SEPARATOR + formula.Units;
        }

        internal static void SetFormulaByStorageText(RTFormula formula, string text)
        {
            string[] items = (text ?? string.Empty).Split(SEPARATOR);
            formula.Name = items[0];
            formula.Expression = items.Length > 1 ? items[1] : string.Empty;
            formula.Units = items.Length > 2 ? items[2] : string.Empty;
        }
    }
}
