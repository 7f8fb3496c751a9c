namespace Perception.Core.ViewModels
{
    /// <summary>
    /// A sample rate as views list and select it. Two of them are equal when their rates are, so a
    /// new one made for the current rate selects the listed one.
    /// </summary>
    public class SampleRate
    {
        public SampleRate(double rate)
        {
            Rate = rate;
        }

        public double Rate { get; }

        public override bool Equals(object obj)
        {
            return obj is SampleRate other && other.Rate.Equals(Rate);
        }

        public override int GetHashCode()
        {
            return Rate.GetHashCode();
        }
    }
}
