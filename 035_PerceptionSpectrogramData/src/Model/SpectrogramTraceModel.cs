using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using Perception.FFT;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data.Model;
using TimeView;

namespace Perception.Spectrogram.Data.Model
{
    /// <summary>
    /// A recorded signal shown as a spectrogram: the spectral trace of 034 that also computes, caches
    /// and hands out the frames of a whole span, their starts snapped to the frame grid of the signal.
    /// </summary>
    [Serializable]
    public class SpectrogramTraceModel : SpectralTraceModel, ISpectrogramTrace
    {
        private readonly ISpectrogramSetup _spectrogramSetup;
        private readonly object _framesLock = new object();
        private readonly SortedDictionary<double, IFFTFrame> _cache = new SortedDictionary<double, IFFTFrame>();
        private IFFTFrame[] _frames = new IFFTFrame[0];

        public SpectrogramTraceModel(DTrace trace, IWPFBasePage page, ISpectralDisplayLayout displayLayout, ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup, ISpectralFactory factory, ISpectrogramSetup spectrogramSetup)
            : base(trace, page, displayLayout, spectralSetup, displaySetup, factory)
        {
            _spectrogramSetup = spectrogramSetup;
        }

        protected SpectrogramTraceModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The frames of the last request, in temporal order.
        /// </summary>
        public IEnumerable<IFFTFrame> FrameCollection
        {
            get
            {
                lock (_framesLock)
                    return _frames;
            }
        }

        /// <summary>
        /// Computes the frames of the requested span that are not cached yet. False without data or
        /// when cancelled.
        /// </summary>
        public bool CacheFrameCollection(SpectralRequestInfo requestInfo, CancellationToken ct)
        {
            double rate = m_objData?.SampleRate ?? double.NaN;
            if (double.IsNaN(rate) || !(rate > 0) || requestInfo.FrameSize < 2)
                return false;

            double duration = requestInfo.FrameSize / rate;
            double tolerance = 0.5 / rate;
            foreach (double start in FrameStarts(requestInfo, duration))
            {
                if (ct.IsCancellationRequested)
                    return false;

                lock (_framesLock)
                {
                    if (_cache.TryGetValue(start, out IFFTFrame cached) && cached.BinCount == requestInfo.FrameSize / 2 + 1)
                        continue;
                }

                if (m_objData.GetFrame(start, start + duration, requestInfo.FrameSize, -1, out IFFTFrame frame))
                {
                    lock (_framesLock)
                        _cache[start] = frame;
                }
                else if (start + duration > m_objData.EndTime + tolerance)
                {
                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// Makes the frames of the requested span (computing what the cache lacks) the frame collection.
        /// </summary>
        public bool GetFrameCollection(SpectralRequestInfo requestInfo, CancellationToken ct)
        {
            if (!CacheFrameCollection(requestInfo, ct))
                return false;

            double duration = requestInfo.FrameSize / m_objData.SampleRate;
            var starts = new HashSet<double>(FrameStarts(requestInfo, duration));
            lock (_framesLock)
            {
                _frames = _cache.Where(entry => starts.Contains(entry.Key)).Select(entry => entry.Value).ToArray();
            }

            NotifyPropertyChanged(nameof(FrameCollection));
            return true;
        }

        public void ClearFrameCollection()
        {
            lock (_framesLock)
                _frames = new IFFTFrame[0];
            NotifyPropertyChanged(nameof(FrameCollection));
        }

        public new void ClearCache()
        {
            base.ClearCache();
            lock (_framesLock)
                _cache.Clear();
        }

        /// <summary>
        /// Snaps the start to the frame grid of the signal (frames start one step apart from the
        /// signal start) and gives the step, the least time after which a new frame exists.
        /// </summary>
        public override void ManualFrameStart(ref double currentStartTime, ref double averagingStartime, double dFrameTime, out double requestDuration, double overlap)
        {
            double step = FrameStep(dFrameTime, overlap);
            double signalStart = GetSignalStartTime();
            if (!double.IsNaN(signalStart) && !double.IsNaN(currentStartTime) && step > 0)
            {
                double snapped = signalStart + Math.Max(0, Math.Floor((currentStartTime - signalStart) / step + 1e-9)) * step;
                averagingStartime += snapped - currentStartTime;
                currentStartTime = snapped;
            }

            requestDuration = step;
        }

        private static double FrameStep(double frameDuration, double overlap)
        {
            double step = frameDuration * (1 - overlap);
            return step > 0 ? step : frameDuration;
        }

        /// <summary>
        /// Starts of the frames lying wholly inside the requested span, on the frame grid of the signal.
        /// </summary>
        private IEnumerable<double> FrameStarts(SpectralRequestInfo requestInfo, double duration)
        {
            double step = FrameStep(duration, requestInfo.Overlap);
            double signalStart = GetSignalStartTime();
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
