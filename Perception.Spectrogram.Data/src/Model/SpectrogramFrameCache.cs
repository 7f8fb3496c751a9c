using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Perception.FFT;
using Perception.Interfaces.Components;

namespace Perception.Spectrogram.Data.Model
{
    /// <summary>
    /// The frames of a spectrogram trace: computed from its data trace for a requested span, kept in a
    /// cache by start time, their starts on the frame grid of the signal (one step, a frame less its
    /// overlap, apart from the signal start).
    /// </summary>
    public class SpectrogramFrameCache
    {
        private readonly Func<IFFTDataTrace> _data;
        private readonly Func<double> _signalStart;
        private readonly object _lock = new object();
        private readonly SortedDictionary<double, IFFTFrame> _cache = new SortedDictionary<double, IFFTFrame>();
        private IFFTFrame[] _frames = new IFFTFrame[0];

        public SpectrogramFrameCache(Func<IFFTDataTrace> data, Func<double> signalStart)
        {
            _data = data;
            _signalStart = signalStart;
        }

        /// <summary>
        /// The frames of the last span taken, in temporal order.
        /// </summary>
        public IEnumerable<IFFTFrame> Frames
        {
            get
            {
                lock (_lock)
                    return _frames;
            }
        }

        /// <summary>
        /// Computes the frames of the requested span that are not cached yet. False without data or
        /// when cancelled.
        /// </summary>
        public bool Cache(SpectralRequestInfo requestInfo, CancellationToken ct)
        {
            IFFTDataTrace data = _data();
            double rate = data?.SampleRate ?? double.NaN;
            if (double.IsNaN(rate) || !(rate > 0) || requestInfo.FrameSize < 2)
                return false;

            double duration = requestInfo.FrameSize / rate;
            foreach (double start in FrameStarts(requestInfo, duration))
            {
                if (ct.IsCancellationRequested)
                    return false;

                lock (_lock)
                {
                    if (_cache.TryGetValue(start, out IFFTFrame cached) && cached.BinCount == requestInfo.FrameSize / 2 + 1)
                        continue;
                }

                if (!data.GetFrame(start, start + duration, requestInfo.FrameSize, -1, out IFFTFrame frame))
                    break;
                lock (_lock)
                    _cache[start] = frame;
            }

            return true;
        }

        /// <summary>
        /// Makes the frames of the requested span (computing what the cache lacks) the frames shown.
        /// </summary>
        public bool Take(SpectralRequestInfo requestInfo, CancellationToken ct)
        {
            if (!Cache(requestInfo, ct))
                return false;

            double duration = requestInfo.FrameSize / _data().SampleRate;
            var starts = new HashSet<double>(FrameStarts(requestInfo, duration));
            lock (_lock)
                _frames = _cache.Where(entry => starts.Contains(entry.Key)).Select(entry => entry.Value).ToArray();
            return true;
        }

        public void ClearFrames()
        {
            lock (_lock)
                _frames = new IFFTFrame[0];
        }

        public void Clear()
        {
            lock (_lock)
                _cache.Clear();
        }

        /// <summary>
        /// Moves the start back onto the frame grid (the averaging start by as much) and gives the
        /// step, the least time after which a new frame exists.
        /// </summary>
        public void SnapFrameStart(ref double currentStartTime, ref double averagingStartTime, double frameTime, out double step, double overlap)
        {
            step = Step(frameTime, overlap);
            double signalStart = _signalStart();
            if (double.IsNaN(signalStart) || double.IsNaN(currentStartTime) || !(step > 0))
                return;

            double snapped = signalStart + Math.Max(0, Math.Floor((currentStartTime - signalStart) / step + 1e-9)) * step;
            averagingStartTime += snapped - currentStartTime;
            currentStartTime = snapped;
        }

        private static double Step(double frameDuration, double overlap)
        {
            double step = frameDuration * (1 - overlap);
            return step > 0 ? step : frameDuration;
        }

        /// <summary>
        /// Starts of the frames lying wholly inside the requested span, on the frame grid.
        /// </summary>
        private IEnumerable<double> FrameStarts(SpectralRequestInfo requestInfo, double duration)
        {
            double step = Step(duration, requestInfo.Overlap);
            double signalStart = _signalStart();
            if (double.IsNaN(signalStart) || double.IsNaN(requestInfo.StartTime) || double.IsNaN(requestInfo.EndTime) || !(step > 0))
                yield break;

            double tolerance = step * 1e-6;
            long first = (long)Math.Max(0, Math.Ceiling((requestInfo.StartTime - signalStart) / step - 1e-9));
            for (long i = first; ; i++)
            {
                double start = signalStart + i * step;
                if (start + duration > requestInfo.EndTime + tolerance)
                    yield break;
                yield return start;
            }
        }
    }
}
