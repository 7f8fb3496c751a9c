using System.Globalization;

namespace Perception.PowerWizard
{
    /// <summary>
    /// A number offered in a combo box, shown with its unit; values below one are shown in
    /// thousandths ("0.02" with unit "s" reads "20 ms").
    /// </summary>
    internal class ComboBoxFormatter
    {
        public ComboBoxFormatter(double value, string unit)
        {
            Value = value;
            Unit = unit;
        }

        internal double Value { get; set; }

        internal string Unit { get; set; }

        public override string ToString()
        {
            return Value != 0 && System.Math.Abs(Value) < 1
                ? string.Format(CultureInfo.CurrentCulture, "{0:0.###} m{1}", Value * 1000, Unit)
                : string.Format(CultureInfo.CurrentCulture, "{0:0.###} {1}", Value, Unit);
        }
    }
}
