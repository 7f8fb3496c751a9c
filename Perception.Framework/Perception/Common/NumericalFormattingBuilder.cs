namespace Perception.Common
{
    /// <summary>
    /// Reads a number format: a meter's digit pattern ("##.###", '#' a digit, '.' the decimal point) optionally followed
    /// by "u" and a unit prefix (e.g. "##.###uk" for kilo) is Scientific; anything else is a .NET format (Default).
    /// </summary>
    public class NumericalFormattingBuilder
    {
        public NumericalFormattingBuilder(string numberFormatting)
        {
            string format = numberFormatting ?? string.Empty;
            int unitIndex = format.IndexOf('u');
            string digits = unitIndex < 0 ? format : format.Substring(0, unitIndex);
            bool digitPattern = digits.Length > 0 && digits.Trim('#', '.').Length == 0 && digits.IndexOf('#') >= 0;
            FormattingType = digitPattern ? FormattingType.Scientific : FormattingType.Default;
            if (digitPattern && unitIndex >= 0 && unitIndex + 1 < format.Length)
            {
                UseUnitPrefix = true;
                UnitPrefix = format[unitIndex + 1];
            }
        }

        public FormattingType FormattingType { get; private set; }

        /// <summary>Whether the format scales the value to a unit prefix (m, k, M).</summary>
        public bool UseUnitPrefix { get; private set; }

        public char UnitPrefix { get; private set; }
    }
}
