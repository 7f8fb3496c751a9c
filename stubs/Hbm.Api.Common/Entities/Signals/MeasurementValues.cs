// Stand-in for the vendor device API type MeasurementValues (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.Signals
{
    /// <summary>
    /// The values a signal received at the last FillMeasurementValues.
    /// </summary>
    public class MeasurementValues
    {
        public MeasurementValues()
        {
            Values = new double[0];
            Timestamps = new double[0];
        }

        public double[] Values { get; internal set; }

        public double[] Timestamps { get; internal set; }

        public int UpdatedValueCount { get; internal set; }

        public bool OverrunOccurred { get; internal set; }
    }
}
