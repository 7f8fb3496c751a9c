using System;
using System.Collections.Generic;
using RecordingInterface;

namespace Perception.WavCalc
{
    /// <summary>
    /// A calculation over the samples of a data source between two times: reads the segments the source
    /// returns for the span, keeps the samples whose time lies in it, and leaves the arithmetic to Calculate.
    /// </summary>
    public abstract class WavCalcBase
    {
        private readonly IDataSrc _source;
        private readonly double _from;
        private readonly double _to;

        protected WavCalcBase(IDataSrc source, double from, double to)
        {
            _source = source;
            _from = Math.Min(from, to);
            _to = Math.Max(from, to);
        }

        protected double[] Times { get; private set; }
        protected double[] Values { get; private set; }

        public WavCalcResult Exec()
        {
            if (!ReadSamples() || Values.Length == 0)
                return WavCalcResult.NoData;
            return Calculate();
        }

        protected abstract WavCalcResult Calculate();

        private bool ReadSamples()
        {
            if (_source == null)
                return false;
            object data;
            _source.Data(_from, _to, out data);
            var segments = data as IDataSegments;
            if (segments == null)
                return false;
            var times = new List<double>();
            var values = new List<double>();
            foreach (IDataSegment segment in segments)
            {
                if (segment == null || !(segment.SampleInterval > 0.0) || segment.Start > _to)
                    continue;
                object samples;
                segment.Waveform(1, (int)Math.Floor((_to - segment.Start) / segment.SampleInterval) + 1, out samples);
                var array = samples as Array;
                if (array == null)
                    continue;
                for (int i = 0; i < array.Length; i++)
                {
                    double t = segment.Start + i * segment.SampleInterval;
                    if (t < _from || t > _to)
                        continue;
                    times.Add(t);
                    values.Add(Convert.ToDouble(array.GetValue(i)));
                }
            }
            Times = times.ToArray();
            Values = values.ToArray();
            return true;
        }

        /// <summary>Time at which the line between samples i and i+1 reaches the level.</summary>
        protected double CrossingTime(int i, double level)
        {
            double dy = Values[i + 1] - Values[i];
            if (dy == 0.0)
                return Times[i];
            return Times[i] + (level - Values[i]) / dy * (Times[i + 1] - Times[i]);
        }

        /// <summary>Index i of the first step i..i+1 at or after start that crosses the level in the direction.</summary>
        protected int FindCrossing(int start, double level, bool rising)
        {
            for (int i = Math.Max(start, 0); i + 1 < Values.Length; i++)
            {
                if (rising && Values[i] < level && Values[i + 1] >= level)
                    return i;
                if (!rising && Values[i] > level && Values[i + 1] <= level)
                    return i;
            }
            return -1;
        }
    }
}
