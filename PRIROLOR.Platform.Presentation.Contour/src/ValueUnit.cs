/*
 * An immutable value paired with a unit, created only through Create. ToString gives the bare
 * number when the unit is null or empty, and otherwise the number, a space and the unit.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// A value with its unit.
    /// </summary>
    public class ValueUnit : IValueUnit
    {
        private ValueUnit(float value, string unit)
        {
            this.Value = value;
            this.Unit = unit;
        }

        public float Value { get; private set; }

        public string Unit { get; private set; }

        public static IValueUnit Create(float value, string unit)
        {
            return new ValueUnit(value, unit);
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(this.Unit) ? this.Value.ToString() : this.Value + " " + this.Unit;
        }
    }
}
