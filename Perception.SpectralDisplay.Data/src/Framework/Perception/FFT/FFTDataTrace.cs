using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataSrcManager;
using Perception.Core.Property;
using Perception.Interfaces.Components;
using RecordingInterface;

namespace Perception.FFT
{
    /// <summary>
    /// The spectra of a trace's recorded data. The trace's pool entry gives the data source; a
    /// frame is the spectrum of frameSize samples from the requested start time on (window and
    /// spectrum type from the trace's setup), averaged over the frames before it when averaging is
    /// on. Frame stepping moves the start by the frame time less the overlap, within the data.
    /// </summary>
    public class FFTDataTrace : PropertyChanged, IFFTDataTrace
    {
        private readonly ISpectralDisplayTrace _trace;
        private readonly ISpectralFactory _factory;
        private readonly DataManager _dataManager = new DataManagerClass();
        private readonly Dictionary<double, IFFTFrame> _cache = new Dictionary<double, IFFTFrame>();
        private IDataSrc _source;
        private IFFTAverager _averager;
        private int _averagingFrameCount = 1;
        private IFFTFrame _currentFrame;

        public FFTDataTrace(ISpectralDisplayTrace trace, ISpectralFactory factory)
        {
            _trace = trace;
            _factory = factory;
        }

        public event Action DataInvalidated;

        /// <summary>
        /// When the averaged result is shown while frames come in.
        /// </summary>
        public IAveragingTrackingBehaviour TrackingBehaviour { get; set; }

        public event Action DataSourceValidityChanged;

        public string Name { get; private set; } = string.Empty;

        public string PoolEntryName { get; private set; } = string.Empty;

        public string Units => _source?.YUnit ?? string.Empty;

        /// <summary>
        /// Start of the data: the start of the first sweep (NaN without data).
        /// </summary>
        public double StartTime => Sweep(first: true)?.StartTime ?? double.NaN;

        /// <summary>
        /// End of the data: the end of the last sweep (NaN without data).
        /// </summary>
        public double EndTime => Sweep(first: false)?.EndTime ?? double.NaN;

        public double ReviewDataStartTime => StartTime;

        public double ReviewDataEndTime => EndTime;

        /// <summary>
        /// Samples per second of the data (NaN without data).
        /// </summary>
        public double SampleRate
        {
            get
            {
                var segment = Segments(StartTime, EndTime).FirstOrDefault();
                return segment == null || !(segment.SampleInterval > 0) ? double.NaN : 1.0 / segment.SampleInterval;
            }
        }

        public IFFTFrame CurrentFrame => _currentFrame;

        public CursorType TrackingCursorType => CursorType.Replay;

        public CursorType FreeCursorType => CursorType.NONE;

        public bool SetPoolEntry(string poolEntry)
        {
            PoolEntryName = poolEntry ?? string.Empty;
            Name = PoolEntryName;
            var entries = _dataManager.PoolEntries;
            var source = !string.IsNullOrEmpty(poolEntry) && entries.EntryExists(poolEntry) ? entries[poolEntry].DataSource : null;
            bool changed = !ReferenceEquals(source, _source);
            _source = source;
            ClearCache();
            NotifyPropertyChanged(nameof(Name));
            if (changed)
                DataSourceValidityChanged?.Invoke();
            return _source != null;
        }

        /// <summary>
        /// The spectrum of frameSize samples from startTime on; false when the data does not hold
        /// them. With averaging on, the frames before it (one frame time less the overlap apart)
        /// are averaged in.
        /// </summary>
        public bool GetFrame(double startTime, double endTime, int frameSize, int sweepId, out IFFTFrame frame)
        {
            frame = ComputeFrame(startTime, frameSize);
            if (frame == null)
                return false;

            if (_trace != null && _trace.AveragingEnabled && _averagingFrameCount > 1)
            {
                var averager = Averager(frameSize);
                averager.Reset();
                double step = frameSize / SampleRate * (1 - _trace.AveragingOverlap);
                for (int i = _averagingFrameCount - 1; i > 0; i--)
                {
                    var earlier = ComputeFrame(startTime - i * step, frameSize);
                    if (earlier != null)
                        averager.Add(earlier);
                }
                frame = averager.Add(frame);
            }

            _cache[startTime] = frame;
            _currentFrame = frame;
            NotifyPropertyChanged("Data");
            return true;
        }

        public bool GetCachedFrame(double startTime, int frameSize, int sweepId, out IFFTFrame frame)
        {
            return _cache.TryGetValue(startTime, out frame) && frame.BinCount == frameSize / 2 + 1;
        }

        public ICollection<double> GetSampleRates()
        {
            double rate = SampleRate;
            return double.IsNaN(rate) ? new List<double>() : new List<double> { rate };
        }

        public void ClearCache()
        {
            _cache.Clear();
        }

        public void SetAveragingFrameCount(int frameCount)
        {
            _averagingFrameCount = Math.Max(1, frameCount);
            _averager = null;
        }

        public void ResetAverager()
        {
            _averager?.Reset();
        }

        public void RemoveAverager()
        {
            _averager = null;
        }

        public void SetComponentVisible(bool visible)
        {
        }

        /// <summary>
        /// With new data arriving, the frame follows the newest data: it ends where the data ends.
        /// The step is skipped while the data does not yet hold a whole frame.
        /// </summary>
        public void UpdateReviewStartTime(double signalStartTime, double dataAddedStartTime, double dataAddedEndTime, ref double currentStartTime, ref double averagingStartTime, double frameTime, bool processing, ref bool background, double overlap, out bool skipIteration)
        {
            double start = dataAddedEndTime - frameTime;
            skipIteration = double.IsNaN(start) || start < signalStartTime || processing;
            if (skipIteration)
                return;
            averagingStartTime += start - currentStartTime;
            currentStartTime = start;
            background = false;
        }

        /// <summary>
        /// The next frame: one frame time less the overlap later, as long as a whole frame fits
        /// into the data; requestDuration is the time to read (0 when there is no next frame).
        /// </summary>
        public void ReplayNextStartTime(ref double currentStartTime, ref double averagingStartTime, double frameTime, out double requestDuration, double overlap)
        {
            requestDuration = 0;
            double step = frameTime * (1 - overlap);
            double next = currentStartTime + step;
            if (double.IsNaN(next) || next + frameTime > EndTime)
                return;
            currentStartTime = next;
            averagingStartTime += step;
            requestDuration = frameTime;
        }

        /// <summary>
        /// The previous frame, not before the start of the signal.
        /// </summary>
        public void ReplayPreviousStartTime(double signalStartTime, ref double currentStartTime, ref double averagingStartTime, double frameTime, out double requestDuration, double overlap)
        {
            requestDuration = 0;
            double step = frameTime * (1 - overlap);
            double previous = Math.Max(signalStartTime, currentStartTime - step);
            if (double.IsNaN(previous) || previous >= currentStartTime)
                return;
            averagingStartTime -= currentStartTime - previous;
            currentStartTime = previous;
            requestDuration = frameTime;
        }

        /// <summary>
        /// The last whole frame of the data.
        /// </summary>
        public void FrameEnd(double signalStartTime, ref double frameStartTime, ref double averageStartTime, double frameDuration, out double requestDuration, double overlap, double dataEndTime)
        {
            requestDuration = 0;
            double start = Math.Max(signalStartTime, dataEndTime - frameDuration);
            if (double.IsNaN(start))
                return;
            averageStartTime += start - frameStartTime;
            frameStartTime = start;
            requestDuration = frameDuration;
        }

        /// <summary>
        /// A start set by hand, kept within the signal so that a whole frame fits.
        /// </summary>
        public void ManualFrameStart(double signalStartTime, ref double currentStartTime, ref double averagingStartTime, double frameTime, out double requestDuration, double overlap)
        {
            requestDuration = 0;
            double start = Math.Min(Math.Max(currentStartTime, signalStartTime), EndTime - frameTime);
            if (double.IsNaN(start) || start < signalStartTime)
                return;
            averagingStartTime += start - currentStartTime;
            currentStartTime = start;
            requestDuration = frameTime;
        }

        /// <summary>
        /// The start shown for a frame: the start of the averaged span while averaging.
        /// </summary>
        public double DisplayedStartTime(double frameStartTime, double averageStartTime)
        {
            return _trace != null && _trace.AveragingEnabled && !double.IsNaN(averageStartTime) ? Math.Min(frameStartTime, averageStartTime) : frameStartTime;
        }

        /// <summary>
        /// Tells the trace that its data changed, so cached frames are dropped.
        /// </summary>
        public void InvalidateData()
        {
            ClearCache();
            DataInvalidated?.Invoke();
        }

        private IFFTAverager Averager(int frameSize)
        {
            if (_averager == null)
            {
                var method = _trace?.Averaging ?? AverageMethod.Linear;
                _averager = _factory?.CreateAverager(method, _averagingFrameCount, _trace?.Spectrum ?? SpectrumType.Linear, _trace?.YAxisStyle ?? SpectralDisplayYAxisStyle.Linear, frameSize, PoolEntryName, -1, _trace?.Window ?? FFTWindow.WINDOW_HANNING, this)
                    ?? new FFTAverager(_averagingFrameCount, method, _trace?.Spectrum ?? SpectrumType.Linear, SpectralDisplayYAxisStyle.Linear, frameSize, PoolEntryName, -1, FFTWindow.WINDOW_HANNING, this, null);
            }
            return _averager;
        }

        private IFFTFrame ComputeFrame(double startTime, int frameSize)
        {
            double rate = SampleRate;
            if (_source == null || frameSize < 2 || double.IsNaN(rate) || startTime < StartTime - 0.5 / rate)
                return null;

            double endTime = startTime + frameSize / rate;
            var samples = new List<float>(frameSize);
            foreach (var segment in Segments(startTime, endTime))
            {
                int first = Math.Max(0, (int)Math.Round((startTime - segment.Start) * rate));
                int count = Math.Min(frameSize - samples.Count, segment.NumberOfSamples - first);
                if (count <= 0)
                    continue;
                segment.Waveform(first + 1, count, out object data);
                if (data is double[] values)
                    samples.AddRange(values.Select(v => (float)v));
                else if (data is float[] floats)
                    samples.AddRange(floats);
            }
            if (samples.Count < frameSize)
                return null;

            return FFTFrame.Create(samples.Take(frameSize).ToArray(), rate, startTime, _trace?.Window ?? FFTWindow.WINDOW_HANNING, _trace?.Spectrum ?? SpectrumType.Linear);
        }

        private IEnumerable<IDataSegment> Segments(double startTime, double endTime)
        {
            if (_source == null || double.IsNaN(startTime) || double.IsNaN(endTime))
                return Enumerable.Empty<IDataSegment>();
            _source.Data(startTime, endTime, out object data);
            return (data as IDataSegments) ?? Enumerable.Empty<IDataSegment>();
        }

        private IDataSweep Sweep(bool first)
        {
            var sweeps = _source?.Sweeps;
            if (sweeps == null || sweeps.Count == 0)
                return null;
            return sweeps[first ? 1 : sweeps.Count];
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                ClearCache();
                _source = null;
            }
            base.DisposeInternal(disposing);
        }
    }
}
