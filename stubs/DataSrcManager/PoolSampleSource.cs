// Stand-in for the engine's data sources of time-stamped results in the data pool (COM type library DataSrcManager),
// e.g. the table results of a real-time formula ("Active.RTFormulas.<recorder>.<name>"): the engine appends each
// result with its time; a read for a time span gives the samples inside it as one segment.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RecordingInterface;

namespace DataSrcManager
{
    public class PoolSampleSource : IDataSrc
    {
        private readonly List<double> _times = new List<double>();
        private readonly List<double> _values = new List<double>();

        public PoolSampleSource(string name, string yUnit)
        {
            Name = name;
            YUnit = yUnit;
        }

        /// <summary>Appends a result; times only grow.</summary>
        public void Add(double time, double value)
        {
            lock (_times)
            {
                if (_times.Count > 0 && time <= _times[_times.Count - 1])
                    throw new ArgumentException("Results are appended in time order.", nameof(time));
                _times.Add(time);
                _values.Add(value);
            }
        }

        public string Name { get; private set; }
        public string XUnit { get { return "s"; } }
        public string YUnit { get; private set; }
        public DataSourceDataType DataType { get { return DataSourceDataType.DST_DOUBLE; } }
        public IProperties Properties { get { return null; } }
        public DataSourceStatus Status { get { return default(DataSourceStatus); } }
        public IDataSweeps Sweeps { get { return null; } }
        public DataSourceTimeInfo TimeInfo { get { return default(DataSourceTimeInfo); } }

        public object Value
        {
            get { lock (_times) return _values.Count > 0 ? _values[_values.Count - 1] : double.NaN; }
        }

        /// <summary>The samples from StartTime to EndTime (both included), as IDataSegments holding at most one segment.</summary>
        public void Data(double StartTime, double EndTime, out object Data)
        {
            var segments = new Segments();
            lock (_times)
            {
                int first = _times.FindIndex(t => t >= StartTime);
                int last = _times.FindLastIndex(t => t <= EndTime);
                if (first >= 0 && last >= first)
                    segments.Add(new Segment(_times.GetRange(first, last - first + 1).ToArray(), _values.GetRange(first, last - first + 1).ToArray()));
            }
            Data = segments;
        }

        public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid)
        {
            Year = 0;
            YearDay = 0;
            Time = 0;
            Valid = false;
        }

        /// <summary>The last result at or before Time; NaN before the first.</summary>
        public object GetValueAtTime(double Time)
        {
            lock (_times)
            {
                int index = _times.FindLastIndex(t => t <= Time);
                return index >= 0 ? _values[index] : double.NaN;
            }
        }

        private class Segments : List<IDataSegment>, IDataSegments
        {
            IDataSegment IDataSegments.this[int index] { get { return this[index - 1]; } }
        }

        private class Segment : IDataSegment
        {
            private readonly double[] _times;
            private readonly double[] _values;

            public Segment(double[] times, double[] values)
            {
                _times = times;
                _values = values;
            }

            public double Start { get { return _times[0]; } }
            public int NumberOfSamples { get { return _times.Length; } }
            /// <summary>Results are not equally spaced.</summary>
            public double SampleInterval { get { return 0; } }
            public SegmentRelation RelationToPrevious { get { return SegmentRelation.SEG_REL_NONE; } }

            public void XRange(out double xFrom, out double xTo, out double xStep, out int numberOfSamples)
            {
                xFrom = _times[0];
                xTo = _times[_times.Length - 1];
                xStep = SampleInterval;
                numberOfSamples = _times.Length;
            }

            public void DisplayRange(out double displayFrom, out double displayTo)
            {
                displayFrom = _values.Min();
                displayTo = _values.Max();
            }

            public void Waveform(int FirstSample, int ResultCount, out object Data)
            {
                Data = _values.Skip(FirstSample - 1).Take(ResultCount).ToArray();
            }

            public void Waveform(DataSourceResultType ResultType, int FirstSample, int ResultCount, int reduction, out object Data)
            {
                var minMax = new double[2, ResultCount];
                for (int i = 0; i < ResultCount; i++)
                {
                    var group = _values.Skip(FirstSample - 1 + i * reduction).Take(Math.Max(1, reduction)).DefaultIfEmpty(double.NaN).ToArray();
                    minMax[0, i] = group.Min();
                    minMax[1, i] = group.Max();
                }
                Data = minMax;
            }

            /// <summary>With a reduction above 1, each group gives its minimum and its maximum sample, in time order.</summary>
            public void WaveformWithTimes(DataSourceResultType ResultType, int FirstSample, int ResultCount, int reduction, out object Data, out object Times)
            {
                var picked = new List<int>();
                for (int i = 0; i < ResultCount; i++)
                {
                    var group = Enumerable.Range(FirstSample - 1 + i * Math.Max(1, reduction), Math.Max(1, reduction)).Where(k => k < _values.Length).ToList();
                    if (group.Count == 0)
                        break;
                    int min = group.OrderBy(k => _values[k]).First();
                    int max = group.OrderBy(k => _values[k]).Last();
                    picked.AddRange(new[] { min, max }.Distinct().OrderBy(k => k));
                }
                Data = picked.Select(k => _values[k]).ToArray();
                Times = picked.Select(k => _times[k]).ToArray();
            }
        }
    }
}
