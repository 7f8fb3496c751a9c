namespace Perception.Sheets.MU
{
    /// <summary>A measuring range of a recorder as a list shows it: sign, value and unit, e.g. "±10 V".</summary>
    public class RangeValue
    {
        public RangeValue(string sign, double value, string unit)
        {
            Sign = sign;
            Value = value;
            Unit = unit;
        }

        public string Sign { get; private set; }
        public double Value { get; private set; }
        public string Unit { get; private set; }

        public override string ToString()
        {
            return Sign + Value + " " + Unit;
        }
    }
}
