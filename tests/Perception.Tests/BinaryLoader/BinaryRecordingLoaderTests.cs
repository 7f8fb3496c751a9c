/*
 * Builds binary recording files byte by byte in a temporary folder and checks how
 * BinaryRecordingLoader and BinaryRecording read them back. The tests cover which files the loader
 * claims, how channels are grouped into recorders, how the start time is taken, how display ranges
 * are set and how Waveform slices samples. WriteBin lays out a file from Channel descriptions that
 * Ch fills. Each test writes its own files into the folder that the constructor creates and
 * Dispose deletes with all its contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Perception.Recording.Loader.Base;
using Perception.Recording.Loader.Binary;
using Xunit;

namespace Perception.Tests.BinaryLoader
{
    public class BinaryRecordingLoaderTests : IDisposable
    {
        /// <summary>
        /// A fresh folder name per instance: xUnit builds a new instance for each test, so files of
        /// different tests never collide.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "binloader_" + Guid.NewGuid().ToString("N"));

        public BinaryRecordingLoaderTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// One channel as WriteBin writes it. Values is written in full, and its length becomes the
        /// channel's sample count.
        /// </summary>
        private class Channel
        {
            public string Name;
            public string Unit;
            public bool IsTime;
            public short Clock;
            public double X0;
            public double XStep;
            public double[] Values;
        }

        /// <summary>
        /// Every channel is stamped with this moment as an OLE Automation date. 12:00:30 is 43230
        /// seconds into the day, the time the first test expects.
        /// </summary>
        private static readonly DateTime Measured = new DateTime(2010, 1, 15, 12, 0, 30);

        /// <summary>Writes the layout documented by the reader stand-in.</summary>
        private string WriteBin(string name, short fileId, params Channel[] channels)
        {
            // Channel headers are written to memory first, because the file header must hold their
            // total length before they are written out.
            var header = new MemoryStream();
            var w = new BinaryWriter(header);
            int id = 1;
            foreach (var c in channels)
            {
                // For each channel: an id counting from 1, the sample count, then name and unit,
                // each as a short byte length plus UTF-8 bytes, then date, time flag, clock, X0
                // and XStep.
                w.Write(id++);
                w.Write(c.Values.Length);
                foreach (var s in new[] { c.Name, c.Unit })
                {
                    byte[] b = Encoding.UTF8.GetBytes(s);
                    w.Write((short)b.Length);
                    w.Write(b);
                }
                w.Write(Measured.ToOADate());
                w.Write((byte)(c.IsTime ? 1 : 0));
                w.Write(c.Clock);
                w.Write(c.X0);
                w.Write(c.XStep);
            }
            string path = Path.Combine(_dir, name);
            using (var f = new BinaryWriter(File.Create(path)))
            {
                f.Write(fileId);
                // The offset where sample data begins: 2 bytes of file id, 4 for this value, 2 for
                // the channel count, then the channel headers.
                f.Write((int)(2 + 4 + 2 + header.Length));
                f.Write((short)channels.Length);
                f.Write(header.ToArray());
                // Samples follow as doubles, channel by channel, with all of one channel's samples
                // before the next channel's.
                foreach (var c in channels)
                    foreach (double v in c.Values)
                        f.Write(v);
            }
            return path;
        }

        private static Channel Ch(string name, string unit, double x0, double step, params double[] values)
        {
            return new Channel { Name = name, Unit = unit, X0 = x0, XStep = step, Values = values };
        }

        [Fact]
        public void LoadsABinaryFileIntoRecordersByTimeBase()
        {
            // Force and Strain share X0 0 and step 0.001, so they are expected in one recorder,
            // and Temp with step 0.5 in a second. The Time channel, flagged IsTime, shows up in
            // neither.
            string file = WriteBin("run3.bin", 5012,
                Ch("Force", "N", 0, 0.001, 1, 2, 3, 4),
                new Channel { Name = "Time", Unit = "s", IsTime = true, X0 = 0, XStep = 0.001, Values = new double[] { 0, 0.001, 0.002, 0.003 } },
                Ch("Temp", "°C", 0, 0.5, 20.5, 21.5),
                Ch("Strain", "um/m", 0, 0.001, -1, -2, -3, -4));
            var loader = new BinaryRecordingLoader();

            // A .bin file with id 5012 is expected to score 50 here.
            Assert.Equal(50, loader.CanLoadRecording(file));
            var recording = (DataRecording)loader.LoadRecording(file);

            Assert.Equal("run3", recording.Title);
            // The 15th of January is day 15 of the year, and 12:00:30 gives 43230 seconds.
            recording.GetUTCTime(out int year, out int day, out double time);
            Assert.Equal(new object[] { 2010, 15, 43230.0 }, new object[] { year, day, time });
            var recorders = recording.Groups.Single().Recorders;
            Assert.Equal(new[] { "Recorder1", "Recorder2" }, recorders.Select(r => r.Name));
            Assert.Equal(new[] { "Force", "Strain" }, recorders[0].Channels.Select(c => c.Name));
            Assert.Equal(new[] { "N", "um/m" }, recorders[0].Channels.Select(c => c.YUnits));
            Assert.Equal("°C", recorders[1].Channels.Single().YUnits);
            var sweep = recorders[1].Sweeps.Single();
            Assert.Equal(new object[] { 0.0, 0.5, 2L }, new object[] { sweep.X0, sweep.XStep, sweep.SampleCount });
            // Asking for samples 2 to 5 of the four Strain values gives -2, -3 and -4: the second
            // value is sample 2, and the range stops at the last sample.
            recorders[0].Channels[1].Waveform(recorders[0].Sweeps.Single(), 2, 5, out object data);
            Assert.Equal(new[] { -2.0, -3.0, -4.0 }, (double[])data);
        }

        [Fact]
        public void DeclinesFilesThatAreNotItsOwn()
        {
            var loader = new BinaryRecordingLoader();
            var channel = Ch("Force", "N", 0, 1, 1, 2);

            // Each of these gives 0 rather than an exception: a wrong extension, a wrong file id,
            // a .bin too short for a header, a file that does not exist, and a name without an
            // extension.
            Assert.Equal(0, loader.CanLoadRecording(WriteBin("run.dat", 5012, channel)));
            Assert.Equal(0, loader.CanLoadRecording(WriteBin("other.bin", 4711, channel)));
            File.WriteAllText(Path.Combine(_dir, "text.bin"), "x");
            Assert.Equal(0, loader.CanLoadRecording(Path.Combine(_dir, "text.bin")));
            Assert.Equal(0, loader.CanLoadRecording(Path.Combine(_dir, "gone.bin")));
            Assert.Equal(0, loader.CanLoadRecording("noextension"));
        }

        [Fact]
        public void NtpChannelsTakeTheFirstOnesStartAndKeepTheirOffset()
        {
            // With Clock 1, X0 is read as seconds since 1970. Day 61 follows because February has
            // 29 days that year, and 06:30:15.25 is 23415.25 seconds.
            double ntp = (new DateTime(2012, 3, 1, 6, 30, 15) - new DateTime(1970, 1, 1)).TotalSeconds + 0.25;
            var first = Ch("A", "V", ntp, 0.01, 1, 2);
            first.Clock = 1;
            // This channel starts 0.5 s later, so it forms its own recorder. The first channel's
            // start becomes the recording time and its sweep X0 becomes 0, while this channel's
            // sweep is expected at -0.5.
            var second = Ch("B", "V", ntp + 0.5, 0.01, 3, 4);
            second.Clock = 1;
            var recording = new BinaryRecording(WriteBin("ntp.bin", 5012, first, second));

            recording.GetUTCTime(out int year, out int day, out double time);
            Assert.Equal(2012, year);
            Assert.Equal(61, day);
            Assert.Equal(6 * 3600 + 30 * 60 + 15.25, time, 6);
            var recorders = recording.Groups.Single().Recorders;
            Assert.Equal(0.0, recorders[0].Sweeps.Single().X0);
            Assert.Equal(-0.5, recorders[1].Sweeps.Single().X0, 6);
        }

        [Fact]
        public void NtpStartKeepsItsFractionBelowAMillisecond()
        {
            // The fraction here is 0.2506 s. Comparing to 5 decimals checks that the 0.0006 below
            // the millisecond survives.
            double ntp = (new DateTime(2012, 3, 1, 6, 30, 15) - new DateTime(1970, 1, 1)).TotalSeconds + 0.2506;
            var channel = Ch("A", "V", ntp, 0.01, 1, 2);
            channel.Clock = 1;
            var recording = new BinaryRecording(WriteBin("fraction.bin", 5012, channel));

            recording.GetUTCTime(out int year, out int day, out double time);
            Assert.Equal(6 * 3600 + 30 * 60 + 15.2506, time, 5);
        }

        [Fact]
        public void DisplayRangeScansEveryChunkAndWidensFlatSignals()
        {
            // 120000 samples cycle from 0 to 99, with one spike of 1000 near the end, so the
            // expected upper bound holds only if the whole signal is scanned.
            double[] longSignal = Enumerable.Range(0, 120000).Select(i => (double)(i % 100)).ToArray();
            longSignal[110000] = 1000;
            // X0 values of 0, 1 and 2 put each channel in its own recorder, each holding one
            // channel.
            var recording = new BinaryRecording(WriteBin("long.bin", 5012,
                Ch("Long", "V", 0, 1, longSignal), Ch("Flat", "V", 1, 1, 4, 4), Ch("Zero", "V", 2, 1, 0, 0)));
            var norms = recording.Groups.Single().Recorders.Select(r => r.Channels.Single().VNorms[0]).ToList();

            // DisplayFrom is the top of the range. Values from 0 to 1000, padded on each side by a
            // tenth of the 1000 span, give 1100 and -100. A flat 4 widens to 6 and 2, and all
            // zeros widen to 10 and -10.
            Assert.Equal(1000 + 100, norms[0].DisplayFrom, 6);
            Assert.Equal(-100, norms[0].DisplayTo, 6);
            Assert.Equal(new[] { 6.0, 2.0 }, new[] { norms[1].DisplayFrom, norms[1].DisplayTo });
            Assert.Equal(new[] { 10.0, -10.0 }, new[] { norms[2].DisplayFrom, norms[2].DisplayTo });
        }

        [Fact]
        public void WaveformBeforeTheFirstSampleGivesNoData()
        {
            var recorder = new BinaryRecording(WriteBin("one.bin", 5012, Ch("A", "V", 0, 1, 1, 2)))
                .Groups.Single().Recorders.Single();

            // Sample 0 lies before the first sample, which is numbered 1, so no array comes back.
            recorder.Channels[0].Waveform(recorder.Sweeps[0], 0, 2, out object data);
            Assert.Null(data);
        }
    }
}
