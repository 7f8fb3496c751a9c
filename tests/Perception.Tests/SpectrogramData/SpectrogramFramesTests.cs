/*
 * Cuts the sine recording into 1024-sample spectrogram frames through a frame cache over an FFT
 * data trace. The recording sits in the data pool under a new entry for each test. The tests cover
 * how frames step through the recording and are reused from the cache, and how frame starts snap
 * to a grid. They also cover the failures without data or when cancelled, and a request that
 * computes first and hands frames over only when applied. The last test spreads frames of uneven
 * span into equal slots.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DataSrcManager;
using Perception.FFT;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Spectrogram.Data.HelperClasses;
using Perception.Spectrogram.Data.Interfaces;
using Perception.Spectrogram.Data.Model;
using Perception.Spectrogram.Data.NullObjects;
using RecordingInterface;
using Perception.Tests.SpectralDisplayData;
using Xunit;

namespace Perception.Tests.SpectrogramData
{
    /// <summary>
    /// The test recording in the data pool under its own name, cut into spectrogram frames of 1024 samples.
    /// </summary>
    public class SpectrogramFramesTests : IDisposable
    {
        private const double Start = SineRecording.Start;
        /// <summary>
        /// 1024 samples at 8192 Hz make 0.125 s.
        /// </summary>
        private const double FrameTime = 1024 / SineRecording.Rate;
        private readonly string _entry = "Spectrogram." + Guid.NewGuid().ToString("N");
        private readonly FFTDataTrace _data = new FFTDataTrace(null, null);
        private readonly SpectrogramFrameCache _frames;

        public SpectrogramFramesTests()
        {
            new DataManagerClass().PoolEntries[_entry].DataSource = new SineRecording();
            _data.SetPoolEntry(_entry);
            // The cache reads the trace, and the grid's origin, the trace's start time, through
            // delegates.
            _frames = new SpectrogramFrameCache(() => _data, () => _data.StartTime);
        }

        public void Dispose()
        {
            _data.Dispose();
            new DataManagerClass().PoolEntries[_entry].DataSource = null;
        }

        private static SpectralRequestInfo Request(double start, double end, double overlap) =>
            new SpectralRequestInfo(start, end, 1024, SpectrumType.Linear, FFTWindow.WINDOW_HANNING, SpectralDisplayYAxisStyle.Linear, AverageMethod.INSTANTANEOUS, overlap, false);

        [Fact]
        public void FramesStepThroughTheRecording()
        {
            Assert.True(_frames.Take(Request(Start, Start + 1, 0.5), CancellationToken.None));

            // Half overlap: a frame every half frame, the last one ending at the recording's end.
            List<IFFTFrame> frames = _frames.Frames.ToList();
            // From 10 to 10.875 in 0.0625 s steps makes 15 frames, the same as the data trace's
            // replay stepping.
            Assert.Equal(15, frames.Count);
            for (int i = 0; i < frames.Count; i++)
                Assert.Equal(Start + i * FrameTime / 2, frames[i].StartTime, 9);
            IFFTFrame first = frames[0];
            int peak = Array.IndexOf(first.Data, first.Data.Max());
            Assert.Equal(1000.0, first.MinimumFrequency + peak * first.LineSpacing);

            // A later span starts on the same frame grid and takes its frames from the cache.
            Assert.True(_frames.Take(Request(Start + 0.1, Start + 0.5, 0.5), CancellationToken.None));
            // 10.1 lies between the grid points 10.0625 and 10.125. The first frame starts at
            // 10.125, which is frames[2] of the first span.
            Assert.Equal(Start + FrameTime, _frames.Frames.First().StartTime, 9);
            Assert.Same(frames[2], _frames.Frames.First());
        }

        [Fact]
        public void FrameStartsSnapToTheGridAndStepByTheOverlap()
        {
            double start = Start + 0.1, averageStart = Start + 0.05;
            // With overlap 0.75 the step is a quarter frame, 0.03125 s. The start 10.1 moves to
            // the grid point 10.09375, and averageStart moves with it, keeping its 0.05 s lead.
            _frames.SnapFrameStart(ref start, ref averageStart, FrameTime, out double step, 0.75);

            Assert.Equal(FrameTime / 4, step, 12);
            Assert.Equal(Start + 3 * FrameTime / 4, start, 9);
            Assert.Equal(Start + 3 * FrameTime / 4 - 0.05, averageStart, 9);

            // A start before the recording is raised to the recording's start.
            start = 0;
            _frames.SnapFrameStart(ref start, ref averageStart, FrameTime, out _, 0);
            Assert.Equal(Start, start);
        }

        [Fact]
        public void NoFramesWithoutDataOrWhenCancelled()
        {
            var cancelled = new CancellationTokenSource();
            cancelled.Cancel();
            // A token cancelled beforehand makes Take fail and leaves the frame collection empty.
            Assert.False(_frames.Take(Request(Start, Start + 1, 0), cancelled.Token));
            Assert.Empty(_frames.Frames);

            _data.SetPoolEntry("Spectrogram.NoSuchEntry");
            Assert.False(_frames.Take(Request(Start, Start + 1, 0), CancellationToken.None));
        }

        [Fact]
        public void RequestComputesThenFeedsTheFrames()
        {
            var trace = new TraceViewModel(_frames);
            IDataRequest request = new SpectrogramDataRequest(null, trace, Request(Start, Start + 0.5, 0));

            // StartAsync only computes: the request completes, but the trace shows no frames until
            // ApplyData. Half a second with no overlap gives 0.5 / 0.125 = 4 frames.
            request.StartAsync().Wait();
            Assert.Equal(DataRequestState.Completed, request.State);
            Assert.Empty(trace.FrameCollection);

            request.ApplyData();
            Assert.Equal(4, trace.FrameCollection.Count());

            request.Dispose();
            // ApplyData after Dispose is expected to return without throwing.
            request.ApplyData();
        }

        [Fact]
        public void ResizingGivesEachFrameSlotsByItsSpan()
        {
            float[] data = new float[0];
            // The spans are 2, 4 and 4 and their greatest common divisor is 2. So the first frame
            // fills one slot and each of the others fills two.
            var frames = new List<ISpectrogramFrame> { new NullSpectrogramFrame(0, 2, 0, ref data), new NullSpectrogramFrame(2, 6, 0, ref data), new NullSpectrogramFrame(6, 10, 0, ref data) };

            // The step is the greatest common divisor of all spans, the first frame's included.
            Assert.Equal(new[] { frames[0], frames[1], frames[1], frames[2], frames[2] }, CollectionResizer.Resize(frames));
        }

        /// <summary>
        /// The trace view model of a spectrogram trace, over the frames of the recording.
        /// </summary>
        private class TraceViewModel : ISpectrogramTraceViewModel
        {
            private readonly SpectrogramFrameCache _frames;
            public TraceViewModel(SpectrogramFrameCache frames) { _frames = frames; }
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public event EventHandler DataInvalidated { add { } remove { } }
            public bool IsActive => true;
            public IEnumerable<IFFTFrame> FrameCollection => _frames.Frames;
            public double ReviewDataStartTime => Start;
            public ISpectrogramTrace TraceModel => null;
            /// <summary>
            /// Both run the cache's Take or Cache on a pool thread and pass the token on.
            /// </summary>
            public Task<bool> GetDataAsync(SpectralRequestInfo requestInfo, CancellationToken ct) => Task.Run(() => _frames.Take(requestInfo, ct));
            public Task<bool> CacheDataAsync(SpectralRequestInfo requestInfo, CancellationToken ct) => Task.Run(() => _frames.Cache(requestInfo, ct));
            /// <summary>
            /// Clears the shown frames first, then the cache itself.
            /// </summary>
            public void ClearFrameCollectionAndCache() { _frames.ClearFrames(); _frames.Clear(); }
        }
    }
}
