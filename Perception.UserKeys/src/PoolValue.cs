/*
 * Holds one value under a fixed name as a data source for the data pool. Every read, whatever time
 * or span it asks for, returns the same stored value. The time, type and status members report
 * only defaults.
 */
using System;
using RecordingInterface;

namespace Perception.UserKeys
{
    /// <summary>A single value a key puts in the data pool (a number with its unit, or a text).</summary>
    public class PoolValue : IDataSrc
    {
        public PoolValue(string name)
        {
            // Name can only be set here, so the name a pool entry is registered under cannot
            // change afterwards.
            Name = name;
        }

        public object Value { get; set; }
        public string Name { get; private set; }
        /// <summary>
        /// The X unit is always empty; only YUnit carries a unit.
        /// </summary>
        public string XUnit { get { return string.Empty; } }
        public string YUnit { get; set; }

        /// <summary>
        /// The requested time span is ignored and the whole stored value is handed back.
        /// </summary>
        public void Data(double StartTime, double EndTime, out object Data)
        {
            Data = Value;
        }

        public DataSourceDataType DataType { get { return default(DataSourceDataType); } }

        public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid)
        {
            // Valid is false, so callers get no UTC time from this source.
            Year = 0;
            YearDay = 0;
            Time = 0.0;
            Valid = false;
        }

        public object GetValueAtTime(double Time)
        {
            return Value;
        }

        public IProperties Properties { get { return null; } }
        public DataSourceStatus Status { get { return default(DataSourceStatus); } }
        public IDataSweeps Sweeps { get { return null; } }
        /// <summary>
        /// Reported as fixed-interval data although there is only one value.
        /// </summary>
        public DataSourceTimeInfo TimeInfo { get { return DataSourceTimeInfo.efixedInterval; } }
    }
}
