/*
 * Serves test samples through three data interfaces at once: the source, its segment list and its
 * only segment are all this one object. ShowOnActiveDisplay puts the source in the data pool,
 * builds a display whose active trace holds the same samples, places cursors 1 and 2, registers
 * the display under its name and makes it active. The calculator and script actions then find the
 * data through either the pool or the display. Members the tests do not need return fixed values,
 * null or NaN, or throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataSrcManager;
using Perception.Components;
using RecordingInterface;
using TimeView;

namespace Perception.Tests.UserKeys
{
    /// <summary>A data source made by the test: equally spaced samples from a start time, in one segment.</summary>
    internal class SampleSource : IDataSrc, IDataSegments, IDataSegment
    {
        /// <summary>
        /// The caller's array is kept by reference, not copied, and is shared with the trace built
        /// in ShowOnActiveDisplay.
        /// </summary>
        private readonly double[] _samples;

        public SampleSource(string name, double startTime, double interval, double[] samples)
        {
            Name = name;
            StartTime = startTime;
            SampleInterval = interval;
            _samples = samples;
        }

        /// <summary>Puts the source in the data pool and shows it as the active trace of a new active display.</summary>
        public Display ShowOnActiveDisplay(string displayName, double cursor1, double cursor2)
        {
            // The pool entry is keyed by the source's name, which is also the trace's name.
            new DataManagerClass().PoolEntries[Name].DataSource = this;
            var display = new Display(displayName);
            display.TimeDisplay.ActiveTrace = new DTrace(Name) { Samples = _samples, StartTime = StartTime, SampleInterval = SampleInterval };
            // The arguments are the cursor number, its x position and 0.0.
            display.TimeDisplay.SetCursor(1, cursor1, 0.0);
            display.TimeDisplay.SetCursor(2, cursor2, 0.0);
            ComponentManager.Instance.Add(displayName, display);
            // Making the display active is what lets the key and script actions find it; the
            // callers' Dispose methods clear it again.
            ComponentManager.Instance.ActiveDisplay = display;
            return display;
        }

        public string Name { get; private set; }
        public string XUnit { get { return "s"; } }
        public string YUnit { get { return "V"; } }
        public double StartTime { get; private set; }
        public double SampleInterval { get; private set; }
        public double Start { get { return StartTime; } }
        public int NumberOfSamples { get { return _samples.Length; } }
        /// <summary>
        /// Exactly one segment, which is this object.
        /// </summary>
        public int Count { get { return 1; } }

        /// <summary>
        /// Ignores the time range and hands back the source itself as the data.
        /// </summary>
        public void Data(double StartTime, double EndTime, out object Data) { Data = this; }
        /// <summary>
        /// The range ends at the last sample's time, for example 0.0 + (10 - 1) * 1.0 = 9.0 for ten
        /// samples one second apart.
        /// </summary>
        public void DisplayRange(out double displayFrom, out double displayTo) { displayFrom = StartTime; displayTo = StartTime + (_samples.Length - 1) * SampleInterval; }

        /// <summary>At most ResultCount samples from the 1-based FirstSample on.</summary>
        public void Waveform(int FirstSample, int ResultCount, out object Data)
        {
            // For 5 samples, FirstSample 4 with ResultCount 3 gives the last two only: Take stops
            // at the end without error, and a FirstSample of 0 or less skips nothing.
            Data = _samples.Skip(FirstSample - 1).Take(ResultCount).ToArray();
        }

        /// <summary>
        /// Every index gives the same single segment.
        /// </summary>
        public IDataSegment this[int index] { get { return this; } }
        public SegmentRelation RelationToPrevious { get { return SegmentRelation.SEG_REL_NONE; } }
        public void XRange(out double xFrom, out double xTo, out double xStep, out int numberOfSamples) { throw new NotSupportedException(); }
        public void Waveform(DataSourceResultType ResultType, int FirstSample, int ResultCount, int reduction, out object Data) { throw new NotSupportedException(); }
        public void WaveformWithTimes(DataSourceResultType ResultType, int FirstSample, int ResultCount, int reduction, out object Data, out object Times) { throw new NotSupportedException(); }
        public IEnumerator<IDataSegment> GetEnumerator() { return new List<IDataSegment> { this }.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public DataSourceDataType DataType { get { return default(DataSourceDataType); } }
        /// <summary>
        /// Always reports no valid UTC time.
        /// </summary>
        public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid) { Year = YearDay = 0; Time = 0; Valid = false; }
        /// <summary>
        /// There is no single current value, so both lookups return NaN.
        /// </summary>
        public object GetValueAtTime(double Time) { return double.NaN; }
        public IProperties Properties { get { return null; } }
        public DataSourceStatus Status { get { return default(DataSourceStatus); } }
        public IDataSweeps Sweeps { get { return null; } }
        public DataSourceTimeInfo TimeInfo { get { return DataSourceTimeInfo.efixedInterval; } }
        public object Value { get { return double.NaN; } }
    }
}
