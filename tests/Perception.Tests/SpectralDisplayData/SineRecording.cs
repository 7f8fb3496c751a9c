/*
 * Serves the tests as a data source with one sweep and one segment: a 1 kHz sine of amplitude 3,
 * with 8192 samples from 10 s to 11 s. The object is its own sweep collection and its own sweep.
 * Each Data call returns a new list holding one new segment, read through the plain Waveform call.
 * The remaining members return null or defaults, or throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RecordingInterface;

namespace Perception.Tests.SpectralDisplayData
{
    /// <summary>
    /// A recording made for the tests: one second of a 1 kHz sine (amplitude 3) sampled at 8192 Hz,
    /// starting at 10 s.
    /// </summary>
    internal class SineRecording : IDataSrc, IDataSweeps, IDataSweep
    {
        public const double Rate = 8192;
        public const double Start = 10;

        public void Data(double startTime, double endTime, out object data)
        {
            // The requested times are ignored: every call returns the whole second.
            data = new Segments { new Segment() };
        }

        public IDataSweeps Sweeps => this;
        int IDataSweeps.Count => 1;
        /// <summary>
        /// Any sweep id gives back this same object.
        /// </summary>
        IDataSweep IDataSweeps.this[int sweepId] => this;
        double IDataSweep.StartTime => Start;
        double IDataSweep.EndTime => Start + 1;

        public DataSourceDataType DataType => default(DataSourceDataType);
        /// <summary>
        /// Always reports that no valid UTC time exists.
        /// </summary>
        public void GetUTCTime(out int year, out int yearDay, out double time, out bool valid) { year = yearDay = 0; time = 0; valid = false; }
        public object GetValueAtTime(double time) => null;
        public string Name => "Recording";
        public IProperties Properties => null;
        public DataSourceStatus Status => default(DataSourceStatus);
        public DataSourceTimeInfo TimeInfo => default(DataSourceTimeInfo);
        public object Value => null;
        public string XUnit => "s";
        public string YUnit => "V";

        private class Segments : List<IDataSegment>, IDataSegments
        {
        }

        private class Segment : IDataSegment
        {
            public double Start => SineRecording.Start;
            /// <summary>
            /// 1/8192 s between samples, and 8192 samples fill exactly one second.
            /// </summary>
            public double SampleInterval => 1 / Rate;
            public int NumberOfSamples => (int)Rate;

            /// <summary>
            /// The range matches the sine's amplitude of 3.
            /// </summary>
            public void DisplayRange(out double displayFrom, out double displayTo) { displayFrom = -3; displayTo = 3; }

            public void Waveform(int firstSample, int resultCount, out object data)
            {
                // The sine index is firstSample - 1, so firstSample 1 gives sin(0) = 0. At 1000 Hz
                // and 8192 Hz, a cycle lasts about 8.19 samples.
                data = Enumerable.Range(firstSample - 1, resultCount).Select(i => 3 * Math.Sin(2 * Math.PI * 1000 * i / Rate)).ToArray();
            }

            public SegmentRelation RelationToPrevious => SegmentRelation.SEG_REL_NONE;
            public void XRange(out double xFrom, out double xTo, out double xStep, out int numberOfSamples) => throw new NotSupportedException();
            public void Waveform(DataSourceResultType resultType, int firstSample, int resultCount, int reduction, out object data) => throw new NotSupportedException();
            public void WaveformWithTimes(DataSourceResultType resultType, int firstSample, int resultCount, int reduction, out object data, out object times) => throw new NotSupportedException();
        }
    }
}
