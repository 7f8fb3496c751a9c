// Stand-in for the engine's data sources behind the hardware entries of the data pool (COM type library
// DataSrcManager): a source whose value is the last reading written to it (e.g. a fan speed or a temperature).
using System;
using RecordingInterface;

namespace DataSrcManager
{
    public class PoolValueSource : IDataSrc
    {
        public PoolValueSource(string name, object value)
        {
            Name = name;
            _value = value;
        }

        public string Name { get; private set; }

        private object _value;

        /// <summary>The last reading; a new one raises ValueChanged.</summary>
        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ValueChanged;

        public string XUnit { get { return "s"; } }
        public string YUnit { get; set; }
        public DataSourceDataType DataType { get { return _value is double ? DataSourceDataType.DST_DOUBLE : default(DataSourceDataType); } }
        public IProperties Properties { get { return null; } }
        public DataSourceStatus Status { get { return default(DataSourceStatus); } }
        public IDataSweeps Sweeps { get { return null; } }
        public DataSourceTimeInfo TimeInfo { get { return default(DataSourceTimeInfo); } }

        public void Data(double StartTime, double EndTime, out object Data)
        {
            Data = new[] { Value };
        }

        public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid)
        {
            Year = 0;
            YearDay = 0;
            Time = 0;
            Valid = false;
        }

        public object GetValueAtTime(double Time)
        {
            return Value;
        }
    }
}
