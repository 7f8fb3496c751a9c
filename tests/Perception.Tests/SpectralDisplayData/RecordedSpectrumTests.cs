/*
 * Runs an FFT data trace over the sine recording placed in the data pool. A frame from it peaks at
 * 1 kHz with height 3, and the same request is served again from the frame cache. The tests also
 * step frame starts forward, back and to the end, and expect frames outside the recording, or from
 * an unknown entry, to be refused. Each test instance registers the recording under a new entry
 * name and clears that entry's data source on Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataSrcManager;
using Perception.FFT;
using RecordingInterface;
using Xunit;

namespace Perception.Tests.SpectralDisplayData
{
    /// <summary>
    /// A recording made here: one second of a 1 kHz sine (amplitude 3) sampled at 8192 Hz,
    /// starting at 10 s, in the data pool under its own name.
    /// </summary>
    public class RecordedSpectrumTests : IDisposable
    {
        private const double Rate = SineRecording.Rate;
        private const double Start = SineRecording.Start;
        /// <summary>
        /// A new GUID per instance keeps each test's pool entry apart from any other test's entry.
        /// </summary>
        private readonly string _entry = "SpectralDisplay." + Guid.NewGuid().ToString("N");
        private readonly FFTDataTrace _trace = new FFTDataTrace(null, null);

        public RecordedSpectrumTests()
        {
            // The trace later finds this data source by the entry name alone.
            new DataManagerClass().PoolEntries[_entry].DataSource = new SineRecording();
        }

        public void Dispose()
        {
            _trace.Dispose();
            new DataManagerClass().PoolEntries[_entry].DataSource = null;
        }

        [Fact]
        public void FramesOfTheRecordingShowTheSine()
        {
            Assert.True(_trace.SetPoolEntry(_entry));
            Assert.Equal(Rate, _trace.SampleRate);
            Assert.Equal("V", _trace.Units);

            Assert.True(_trace.GetFrame(Start + 0.25, double.NaN, 1024, -1, out IFFTFrame frame));

            int peak = Array.IndexOf(frame.Data, frame.Data.Max());
            Assert.Equal(1000.0, frame.MinimumFrequency + peak * frame.LineSpacing);
            Assert.Equal(3.0, frame.Data[peak], 2);
            Assert.Equal(Start + 0.25, frame.StartTime);
            // The same start, length and last argument return the very frame object built above.
            Assert.True(_trace.GetCachedFrame(Start + 0.25, 1024, -1, out IFFTFrame cached));
            Assert.Same(frame, cached);
        }

        [Fact]
        public void FrameSteppingMovesThroughTheRecording()
        {
            _trace.SetPoolEntry(_entry);
            // frameTime is 1024 / 8192 = 0.125 s.
            double frameTime = 1024 / Rate, start = Start, averageStart = Start;

            // Half overlap: each step is half a frame; the last frame ends at the recording's end.
            int frames = 1;
            while (true)
            {
                // With overlap 0.5 each call advances start by 0.0625 s. A zero duration means no
                // further full frame fits.
                _trace.ReplayNextStartTime(ref start, ref averageStart, frameTime, out double duration, 0.5);
                if (duration == 0) break;
                Assert.True(_trace.GetFrame(start, start + duration, 1024, -1, out _));
                frames++;
            }
            // The first frame at 10 plus 14 half-frame steps ends at a start of 10.875, whose
            // frame ends at 11.
            Assert.Equal(15, frames);
            Assert.Equal(Start + 1 - frameTime, start, 9);

            // Stepping back from 10.875 by half a frame gives 10.8125 and reports a full frame's
            // duration.
            _trace.ReplayPreviousStartTime(Start, ref start, ref averageStart, frameTime, out double back, 0.5);
            Assert.Equal(Start + 1 - 1.5 * frameTime, start, 9);
            Assert.Equal(frameTime, back);

            // 10.001 can step back only to the recording's start. A further step back reports no
            // duration.
            start = Start + 0.001;
            _trace.ReplayPreviousStartTime(Start, ref start, ref averageStart, frameTime, out _, 0.5);
            Assert.Equal(Start, start);
            _trace.ReplayPreviousStartTime(Start, ref start, ref averageStart, frameTime, out double none, 0.5);
            Assert.Equal(0, none);

            // FrameEnd jumps to the last start whose frame still fits, 10.875.
            _trace.FrameEnd(Start, ref start, ref averageStart, frameTime, out _, 0.5, _trace.EndTime);
            Assert.Equal(Start + 1 - frameTime, start, 9);
        }

        [Fact]
        public void FramesOutsideTheRecordingAreRefused()
        {
            _trace.SetPoolEntry(_entry);

            // A frame is refused when it starts 1 s before the recording, or 100 samples before
            // its end, where fewer than 1024 samples remain. Once SetPoolEntry fails on an unknown
            // entry, even a frame at the start is refused.
            Assert.False(_trace.GetFrame(Start - 1, double.NaN, 1024, -1, out _));
            Assert.False(_trace.GetFrame(Start + 1 - 100 / Rate, double.NaN, 1024, -1, out _));
            Assert.False(_trace.SetPoolEntry("SpectralDisplay.NoSuchEntry"));
            Assert.False(_trace.GetFrame(Start, double.NaN, 1024, -1, out _));
        }
    }
}
