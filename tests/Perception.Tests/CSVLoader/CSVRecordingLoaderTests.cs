/*
 * Exercises the CSV recording loader against files written into a per-test temporary folder: the
 * program's own semicolon export with a six-line header, a header-less tab file with decimal
 * commas, and files the loader must decline. Each test writes its file through Write or
 * WriteProgramCsv. It then either asks CSVRecordingLoader whether it can load the file or builds a
 * CSVRecording directly, and reads back the title, start time, channels, sweep step and waveform
 * samples. One test goes through the plug-in manager and the shared recording manager instead, so
 * it clears the registered loaders afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Perception.ILO.Engine;
using Perception.PluginManager;
using Perception.Recording.Loader.Base;
using Perception.Recording.Loader.CSV;
using RecordingInterface;
using Xunit;

namespace Perception.Tests.CSVLoader
{
    public class CSVRecordingLoaderTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own empty folder under
        /// the temp path, which Dispose deletes again.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "csvloader_" + Guid.NewGuid().ToString("N"));

        public CSVRecordingLoaderTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// File.WriteAllText replaces any file of that name; the full path is returned so it can be
        /// handed straight to the loader.
        /// </summary>
        private string Write(string name, string text)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>The program's CSV export: 6 header lines, then time and one column per channel.</summary>
        private string WriteProgramCsv(string name, int samples)
        {
            // Sample i has time i*0.001 s, written with the invariant culture so the decimal point
            // is a dot on any machine, then Force i and Current -2i; sample 3, for example, is
            // 0.003;3;-6.
            var sb = new StringBuilder();
            sb.AppendLine("Recording title:;run7");
            sb.AppendLine("Recording path:;C:\\data");
            sb.AppendLine("Time format:;Relative");
            sb.AppendLine("Start time:;2010 15 12:00:30.5");
            sb.AppendLine("Time;Force;Current");
            sb.AppendLine("s;N;A");
            for (int i = 0; i < samples; i++)
                sb.AppendLine(string.Format("{0};{1};{2}", (i * 0.001).ToString("0.000", System.Globalization.CultureInfo.InvariantCulture), i, -2 * i));
            return Write(name, sb.ToString());
        }

        /// <summary>
        /// Single throws unless there is exactly one group with exactly one recorder, so every
        /// caller also asserts the shape of the loaded recording.
        /// </summary>
        private static DataRecorder OnlyRecorder(DataRecording recording)
        {
            return recording.Groups.Single().Recorders.Single();
        }

        [Fact]
        public void LoadsTheProgramsCsvExport()
        {
            string file = WriteProgramCsv("run7.csv", 20);
            var loader = new CSVRecordingLoader();

            // 50 is the score the loader gives a file it accepts; the declined files below score
            // 0.
            Assert.Equal(50, loader.CanLoadRecording(file));
            var recording = (DataRecording)loader.LoadRecording(file);

            Assert.Equal("run7", recording.Title);
            recording.GetUTCTime(out int year, out int day, out double time);
            Assert.Equal(2010, year);
            Assert.Equal(15, day);
            // 12:00:30.5 gives 12 * 3600 + 30.5 = 43230.5 seconds into day 15 of 2010.
            Assert.Equal(43230.5, time, 6);
            var recorder = OnlyRecorder(recording);
            Assert.Equal(new[] { "Force", "Current" }, recorder.Channels.Select(c => c.Name));
            Assert.Equal(new[] { "N", "A" }, recorder.Channels.Select(c => c.YUnits));
            var sweep = recorder.Sweeps.Single();
            Assert.Equal(0.0, sweep.X0);
            Assert.Equal(0.001, sweep.XStep, 9);
            Assert.Equal(20, sweep.SampleCount);
            // Start 3 with count 2 returns samples i = 2 and 3, Current -4 and -6, so the start
            // index counts from one.
            recorder.Channels[1].Waveform(sweep, 3, 2, out object data);
            Assert.Equal(new[] { -4.0, -6.0 }, (double[])data);
            // Display range: min/max widened by a tenth of the span, top first.
            Assert.Equal(19 + 1.9, recorder.Channels[0].VNorms[0].DisplayFrom, 9);
            // Force runs from 0 to 19, so the widening is 1.9 and the bottom lands at 0 - 1.9.
            Assert.Equal(-1.9, recorder.Channels[0].VNorms[0].DisplayTo, 9);
        }

        [Fact]
        public void AConstantZeroChannelGetsADisplayRangeAroundZero()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Recording title:;flat");
            sb.AppendLine("Recording path:;C:\\data");
            sb.AppendLine("Time format:;Relative");
            sb.AppendLine("Start time:;2010 15 12:00:30.5");
            sb.AppendLine("Time;Offset;Current");
            sb.AppendLine("s;V;A");
            for (int i = 0; i < 12; i++)
                sb.AppendLine(string.Format("{0};0;{1}", i, i));
            // CSVRecording is built straight from the path, without asking the loader first.
            var recorder = OnlyRecorder(new CSVRecording(Write("flat.csv", sb.ToString())));

            // The Offset column is 0 on every line, so its minimum and maximum span nothing; the
            // range becomes 10 above and 10 below zero.
            Assert.Equal(10.0, recorder.Channels[0].VNorms[0].DisplayFrom, 9);
            Assert.Equal(-10.0, recorder.Channels[0].VNorms[0].DisplayTo, 9);
        }

        [Fact]
        public void LoadsAHeaderlessTabFileWithDecimalCommas()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < 12; i++)
                sb.AppendLine(string.Format("{0},5\t{1},25", i, i + 1));
            string file = Write("plain.csv", sb.ToString());
            var loader = new CSVRecordingLoader();

            Assert.Equal(50, loader.CanLoadRecording(file));
            var recorder = OnlyRecorder((DataRecording)loader.LoadRecording(file));

            // With no header line the channel is named U and its unit is V.
            Assert.Equal("U", recorder.Channels.Single().Name);
            Assert.Equal("V", recorder.Channels.Single().YUnits);
            var sweep = recorder.Sweeps.Single();
            // X0 is the first time value, 0.5, and XStep is the gap between successive times, 1.5
            // - 0.5.
            Assert.Equal(0.5, sweep.X0, 9);
            Assert.Equal(1.0, sweep.XStep, 9);
            recorder.Channels[0].Waveform(sweep, 1, 2, out object data);
            // Start 1 is the first sample: 0 + 1.25 and 1 + 1.25.
            Assert.Equal(new[] { 1.25, 2.25 }, (double[])data);
        }

        [Fact]
        public void DeclinesFilesThatAreNotItsOwn()
        {
            var loader = new CSVRecordingLoader();
            var sb = new StringBuilder();
            for (int i = 0; i < 12; i++)
                sb.AppendLine(string.Format("{0},{1}", i, i));

            // The same content as an accepted export but with a .txt extension scores 0, so the
            // extension counts too.
            Assert.Equal(0, loader.CanLoadRecording(WriteProgramCsv("run7.txt", 20)));
            // A header followed by a text value instead of numbers is declined.
            Assert.Equal(0, loader.CanLoadRecording(Write("text.csv", "name,value\nx,1\n")));
            // Header-less numbers count only with a tab or colon in each of the first ten lines.
            Assert.Equal(0, loader.CanLoadRecording(Write("commas.csv", sb.ToString())));
            // Two tab lines, fewer than the ten the check looks at, are declined as well.
            Assert.Equal(0, loader.CanLoadRecording(Write("short.csv", "1\t2\n2\t3\n")));
        }

        [Fact]
        public void WaveformStopsAtTheLastSampleAndShortFilesTakeTheStepFromTwoLines()
        {
            // Five samples: Force 0 to 4 at times 0 to 0.004.
            string file = WriteProgramCsv("short.csv", 5);
            var recorder = OnlyRecorder(new CSVRecording(file));
            var sweep = recorder.Sweeps.Single();

            // Even with only five lines the step comes out as 0.001, the gap between the first two
            // time values.
            Assert.Equal(0.001, sweep.XStep, 9);
            // Asking for 10 samples from the fourth returns only samples 3 and 4, the last two in
            // the file.
            recorder.Channels[0].Waveform(sweep, 4, 10, out object data);
            Assert.Equal(new[] { 3.0, 4.0 }, (double[])data);
        }

        /// <summary>
        /// The loaders of FileLoaders beside the main program registered as the program registers them (past its
        /// licence check): the recording manager opens a CSV file through the CSV loader, with its channels.
        /// </summary>
        [Fact]
        public void TheRecordingManagerOpensACsvFileThroughTheRegisteredLoaders()
        {
            string file = WriteProgramCsv("run8.csv", 20);
            var plugins = new PluginManager<IRecordingLoader>(Path.Combine(Main.MainProgram.BuildFolder(), "FileLoaders"));
            plugins.UseAppDomain = false;
            plugins.Start();
            // The assembly attribute notes that managers are singletons, so loaders registered
            // here would stay registered for later tests unless they are removed.
            RecordingManager manager = RecordingManagerFactory.Create();
            foreach (IRecordingLoader loader in plugins.CreateAll())
                manager.FileLoaders.RegisterLoader(loader);
            try
            {
                // OpenRecording picks the loader by the file, here the CSV one, and returns the
                // DataRecording it built; the same "Active" argument is passed again when closing.
                var recorder = OnlyRecorder((DataRecording)manager.OpenRecordings.OpenRecording(file, "Active"));
                Assert.Equal(new[] { "Force", "Current" }, recorder.Channels.Select(c => c.Name));
                recorder.Channels[1].Waveform(recorder.Sweeps.Single(), 3, 2, out object data);
                Assert.Equal(new[] { -4.0, -6.0 }, (double[])data);
                manager.OpenRecordings.CloseRecording(file, "Active");
            }
            finally
            {
                // Emptying the loader list in finally keeps later tests from finding these plug-in
                // loaders in the shared manager, even after a failed assert.
                manager.FileLoaders.Loaders.Clear();
            }
        }

        [Fact]
        public void AMissingFileGivesARecordingWithoutGroups()
        {
            // A path that does not exist throws nothing here; the recording simply has no groups.
            Assert.Empty(new CSVRecording(Path.Combine(_dir, "gone.csv")).Groups);
        }
    }
}
