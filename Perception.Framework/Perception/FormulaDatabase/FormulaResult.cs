using System;
using System.Linq;
using Perception.Datasource.Support;
using Perception.FormulaDatabase.FunctionSupport;
using RecordingInterface;

namespace Perception.FormulaDatabase
{
    /// <summary>
    /// The result of a formula line as its data pool entry holds it: one number, or samples at equal
    /// intervals from a start time (the waveform of a function, or what + - * / made of waveforms).
    /// </summary>
    public class FormulaResult : IDataSrc
    {
        public FormulaResult(double number)
        {
            Number = number;
        }

        public FormulaResult(double[] samples, double start, double interval)
        {
            Samples = samples;
            Start = start;
            Interval = interval;
        }

        public double Number { get; private set; }

        /// <summary>The samples of a waveform; null for a number.</summary>
        public double[] Samples { get; private set; }

        public double Start { get; private set; }
        public double Interval { get; private set; }

        public string Name { get; set; }
        public string XUnit { get { return "s"; } }
        public string YUnit { get; set; }
        public DataSourceDataType DataType { get { return DataSourceDataType.DST_DOUBLE; } }
        public DataSourceTimeInfo TimeInfo { get { return DataSourceTimeInfo.efixedInterval; } }
        public IProperties Properties { get { return null; } }
        public DataSourceStatus Status { get { return default(DataSourceStatus); } }
        public IDataSweeps Sweeps { get { return null; } }

        /// <summary>The number, or the last sample of the waveform.</summary>
        public object Value
        {
            get { return Samples == null ? Number : Samples.DefaultIfEmpty(double.NaN).Last(); }
        }

        /// <summary>The samples of the first segment the data (of a function or a pool entry) holds.</summary>
        public static FormulaResult FromSegment(IDataSegment segment)
        {
            object samples;
            segment.Waveform(1, segment.NumberOfSamples, out samples);
            return new FormulaResult((double[])samples, segment.Start, segment.SampleInterval);
        }

        /// <summary>Applies the operation to two results: to two numbers, or sample by sample where one is a waveform.</summary>
        public static FormulaResult Apply(FormulaResult left, FormulaResult right, Func<double, double, double> operation)
        {
            FormulaResult waveform = left.Samples != null ? left : right;
            if (waveform.Samples == null)
                return new FormulaResult(operation(left.Number, right.Number));
            var leftSamples = left.Samples ?? Enumerable.Repeat(left.Number, waveform.Samples.Length);
            var rightSamples = right.Samples ?? Enumerable.Repeat(right.Number, waveform.Samples.Length);
            return new FormulaResult(leftSamples.Zip(rightSamples, operation).ToArray(), waveform.Start, waveform.Interval);
        }

        /// <summary>The samples from StartTime to EndTime as one segment (IDataSegments); a number gives itself.</summary>
        public void Data(double StartTime, double EndTime, out object Data)
        {
            if (Samples == null)
            {
                Data = Number;
                return;
            }
            var segments = new DataSegmentsBase();
            double first = Math.Max(0, Math.Ceiling((StartTime - Start) / Interval));
            double last = Math.Min(Samples.Length - 1, Math.Floor((EndTime - Start) / Interval));
            if (last >= first)
                segments.AddSegment(new SamplesSegment(Samples.Skip((int)first).Take((int)(last - first) + 1).ToArray(), Start + first * Interval, Interval));
            Data = segments;
        }

        public object GetValueAtTime(double Time)
        {
            int index = (int)Math.Round((Time - Start) / Interval);
            return Samples == null ? Number : index >= 0 && index < Samples.Length ? Samples[index] : double.NaN;
        }

        public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid)
        {
            Year = 0;
            YearDay = 0;
            Time = 0.0;
            Valid = false;
        }

        private class SamplesSegment : GenerationDataSegmentBase
        {
            private readonly double[] _samples;

            // Half a sample more at the end, so the base counts every sample (it truncates the span times the rate).
            public SamplesSegment(double[] samples, double start, double interval)
                : base(start, start + (samples.Length + 0.5) * interval, 1.0 / interval)
            {
                _samples = samples;
            }

            public override void DisplayRange(out double displayFrom, out double displayTo)
            {
                displayFrom = _samples.Max();
                displayTo = _samples.Min();
            }

            protected override void Waveform(int FirstSample, int ResultCount, out object Data)
            {
                Data = _samples.Skip(FirstSample - 1).Take(ResultCount).ToArray();
            }
        }
    }
}
