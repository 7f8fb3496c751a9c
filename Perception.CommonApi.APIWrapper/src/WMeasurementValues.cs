using System;
using System.Linq;
using Hbm.Api.Common.Entities.Signals;
using Perception.CommonApi.APIWrapper.Interfaces;

namespace Perception.CommonApi.APIWrapper
{
    /// <summary>
    /// A copy of a signal's latest values; StartTime and EndTime are the first and last time stamp,
    /// NaN when there are no values.
    /// </summary>
    internal class WMeasurementValues : IMeasurementValues
    {
        public WMeasurementValues(MeasurementValues values)
        {
            Count = values.UpdatedValueCount;
            Values = values.Values.Take(Count).ToArray();
            TimeStamps = values.Timestamps.Take(Count).ToArray();
            OverrunOccured = values.OverrunOccurred;
            StartTime = TimeStamps.Length > 0 ? TimeStamps[0] : double.NaN;
            EndTime = TimeStamps.Length > 0 ? TimeStamps[TimeStamps.Length - 1] : double.NaN;
        }

        public int Count { get; private set; }
        public double StartTime { get; private set; }
        public double EndTime { get; private set; }
        public bool OverrunOccured { get; private set; }
        public double[] Values { get; private set; }
        public double[] TimeStamps { get; private set; }
    }
}
