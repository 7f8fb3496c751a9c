/*
 * xUnit tests that write small text files into a temporary directory and check what
 * ASCIIRecordingLoader makes of them: whether it accepts the file (score 50 or 0), and the
 * recording's title, comment and start time, channel names and units, sweep start, step and count,
 * and sample values read back through Waveform. Each test instance creates its own directory in
 * the constructor, and Dispose deletes it with everything Write put there. Load and Samples always
 * expect exactly one group, one recorder and one sweep.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Perception.Recording.Loader.ASCII;
using Perception.Recording.Loader.Base;
using Xunit;

namespace Perception.Tests.ASCIILoader
{
    public class ASCIIRecordingLoaderTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form gives every test instance its own folder, so tests that run at the
        /// same time never share files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ascloader_" + Guid.NewGuid().ToString("N"));

        public ASCIIRecordingLoaderTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The recursive flag is needed because the folder still holds the files the test
            // wrote.
            Directory.Delete(_dir, true);
        }

        private string Write(string name, StringBuilder text)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, text.ToString());
            return path;
        }

        private static string F(double d)
        {
            // Formats with at least one and at most four decimals and an invariant dot, so 4
            // becomes "4.0", 1.5 stays "1.5" and 0.51 stays "0.51".
            return d.ToString("0.0###", CultureInfo.InvariantCulture);
        }

        private static DataRecorder Load(string file)
        {
            var loader = new ASCIIRecordingLoader();
            // Fails the test unless the loader claims the file with score 50. Single throws if
            // there is not exactly one group with exactly one recorder.
            Assert.Equal(50, loader.CanLoadRecording(file));
            return ((DataRecording)loader.LoadRecording(file)).Groups.Single().Recorders.Single();
        }

        /// <summary>The fixed-layout header of 12 samples: one name, unit and rate per column, each column from 0 to 1.</summary>
        private static StringBuilder FixedLayoutHeader(string file, string names, string units, string rates)
        {
            // Counts the columns from the name row. The Low, High and Factor rows then get their
            // label plus one value for each remaining column, so every row has as many fields as
            // there are names.
            int columns = names.Split(';').Length;
            var sb = new StringBuilder();
            sb.AppendLine("File: " + file);
            sb.AppendLine("Comment");
            sb.AppendLine("2010-01-15");
            sb.AppendLine("12:00:30.5");
            sb.AppendLine("Variables: " + columns);
            sb.AppendLine("Format: 59");
            sb.AppendLine("Samples: 12");
            sb.AppendLine("Dimension");
            sb.AppendLine(names);
            sb.AppendLine(units);
            sb.AppendLine("Low" + string.Concat(Enumerable.Repeat(";0", columns - 1)));
            sb.AppendLine("High" + string.Concat(Enumerable.Repeat(";1", columns - 1)));
            sb.AppendLine("Factor" + string.Concat(Enumerable.Repeat(";1", columns - 1)));
            sb.AppendLine(rates);
            sb.AppendLine("");
            return sb;
        }

        private static double[] Samples(DataRecorder recorder, int channel, int first, int count)
        {
            // Sample indices are 1-based: in the export test, index 3 of Voltage (i * 1.5) returns
            // the value for i = 2, which is 3.0.
            recorder.Channels[channel].Waveform(recorder.Sweeps.Single(), first, count, out object data);
            return (double[])data;
        }

        [Fact]
        public void LoadsTheProgramsAsciiExport()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Path: C:\\data\\run5.pnrf");
            sb.AppendLine("Created: today");
            sb.AppendLine("Time zone: UTC");
            sb.AppendLine("Start time: 2010 15 12:00:30.25");
            sb.AppendLine("Title: Run 5");
            sb.AppendLine("");
            sb.AppendLine("Time;Voltage;Current");
            sb.AppendLine("s;V;A");
            for (int i = 0; i < 15; i++)
                sb.AppendLine(F(0.5 + i * 0.01) + ";" + F(i * 1.5) + ";" + F(-i));
            string file = Write("run5.asc", sb);

            var loader = new ASCIIRecordingLoader();
            Assert.Equal(50, loader.CanLoadRecording(file));
            var recording = (DataRecording)loader.LoadRecording(file);
            var recorder = recording.Groups.Single().Recorders.Single();

            Assert.Equal("run5", recording.Title);
            Assert.Equal("Run 5", recording.Comment);
            recording.GetUTCTime(out int year, out int day, out double time);
            Assert.Equal(2010, year);
            Assert.Equal(15, day);
            // The start line gives year, day of year and time, and the expected time is 12*3600 +
            // 30.25 = 43230.25 seconds. The title comes from the file name, and the "Title:" line
            // becomes the comment.
            Assert.Equal(43230.25, time, 6);
            Assert.Equal(new[] { "Voltage", "Current" }, recorder.Channels.Select(c => c.Name));
            Assert.Equal(new[] { "V", "A" }, recorder.Channels.Select(c => c.YUnits));
            var sweep = recorder.Sweeps.Single();
            Assert.Equal(0.5, sweep.X0, 9);
            Assert.Equal(0.01, sweep.XStep, 9);
            Assert.Equal(15, sweep.SampleCount);
            Assert.Equal(new[] { 3.0, 4.5 }, Samples(recorder, 0, 3, 2));
            // Index 15 is the last of the 15 rows (i = 14, giving -14). Asking for 4 values from
            // there returns only that one value.
            Assert.Equal(new[] { -14.0 }, Samples(recorder, 1, 15, 4));
        }

        [Fact]
        public void AFlatChannelGetsADisplayRangeAroundItsValue()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < 12; i++)
                sb.AppendLine(F(i) + ";" + F(4) + ";" + F(0));
            var recorder = Load(Write("flat.txt", sb));

            // A channel that never changes gets a display range from 6 down to 2 for a value of 4,
            // and from 10 down to -10 for a value of 0. DisplayFrom is the upper bound here.
            Assert.Equal(new[] { 6.0, 2.0 }, new[] { recorder.Channels[0].VNorms[0].DisplayFrom, recorder.Channels[0].VNorms[0].DisplayTo });
            Assert.Equal(new[] { 10.0, -10.0 }, new[] { recorder.Channels[1].VNorms[0].DisplayFrom, recorder.Channels[1].VNorms[0].DisplayTo });
        }

        [Fact]
        public void LoadsAHeaderlessFileWithDecimalCommas()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < 12; i++)
                sb.AppendLine(string.Format("{0},25\t{1},5\t{2}", i, i, 2 * i));
            var recorder = Load(Write("plain.txt", sb));

            Assert.Equal(new[] { "U1", "U2" }, recorder.Channels.Select(c => c.Name));
            Assert.Equal(new[] { "V", "V" }, recorder.Channels.Select(c => c.YUnits));
            Assert.Equal(0.25, recorder.Sweeps.Single().X0, 9);
            Assert.Equal(1.0, recorder.Sweeps.Single().XStep, 9);
            Assert.Equal(new[] { 1.5, 2.5 }, Samples(recorder, 0, 2, 2));
        }

        [Fact]
        public void FixedLayoutSkipsColumnsOfAnotherRateWithTheirUnits()
        {
            // Slow runs at 1 Hz and is dropped together with its unit "bar". Strain at 100.0001 Hz
            // still counts as the 100 Hz rate and is kept.
            StringBuilder sb = FixedLayoutHeader("bench.txt", "Time;Slow;Force;Strain", "s;bar;N;um/m", "Rate=100 Hz;Rate=1 Hz;Rate=100 Hz;Rate=100.0001 Hz");
            for (int i = 0; i < 12; i++)
                sb.AppendLine(F(i * 0.01) + ";" + F(7) + ";" + F(i) + ";" + F(-i));
            var recorder = Load(Write("bench.txt", sb));

            Assert.Equal(new[] { "Force", "Strain" }, recorder.Channels.Select(c => c.Name));
            Assert.Equal(new[] { "N", "um/m" }, recorder.Channels.Select(c => c.YUnits));
            Assert.Equal(0.01, recorder.Sweeps.Single().XStep, 9);
            Assert.Equal(12, recorder.Sweeps.Single().SampleCount);
            Assert.Equal(new[] { 0.0, 1.0 }, Samples(recorder, 0, 1, 2));
            Assert.Equal(new[] { -11.0 }, Samples(recorder, 1, 12, 1));
            // The header's 12:00:30 is treated as local time and moved back by the local zone's
            // base offset in whole hours. The half second in the header is added separately,
            // because this DateTime is built without it.
            var local = new DateTime(2010, 1, 15, 12, 0, 30).AddHours(-TimeZoneInfo.Local.BaseUtcOffset.Hours);
            ((DataRecording)recorder.Group.Recording).GetUTCTime(out int year, out int day, out double time);
            Assert.Equal(local.TimeOfDay.TotalSeconds + 0.5, time, 6);
        }

        [Fact]
        public void FixedLayoutSkipsALaterColumnOfAnotherRateWhenTheFirstMatches()
        {
            StringBuilder sb = FixedLayoutHeader("bench.txt", "Time;Force;Slow;Strain", "s;N;bar;um/m", "Rate=100 Hz;Rate=100 Hz;Rate=1 Hz;Rate=100 Hz");
            for (int i = 0; i < 12; i++)
                sb.AppendLine(F(i * 0.01) + ";" + F(i) + ";" + F(7) + ";" + F(-i));
            var recorder = Load(Write("bench.txt", sb));

            Assert.Equal(new[] { "Force", "Strain" }, recorder.Channels.Select(c => c.Name));
            Assert.Equal(new[] { "N", "um/m" }, recorder.Channels.Select(c => c.YUnits));
            // With Slow removed, channel 1 is Strain, so indices 11 and 12 return -10 and -11.
            Assert.Equal(new[] { -10.0, -11.0 }, Samples(recorder, 1, 11, 2));
        }

        [Fact]
        public void FixedLayoutWithOnlyTheTimeColumnLoadsWithoutChannels()
        {
            // A file with only a time column still yields a sweep whose step (0.01) and count (12)
            // come from that column.
            StringBuilder sb = FixedLayoutHeader("clock.txt", "Time", "s", "Rate=100 Hz");
            for (int i = 0; i < 12; i++)
                sb.AppendLine(F(i * 0.01));
            var recorder = Load(Write("clock.txt", sb));

            Assert.Empty(recorder.Channels);
            Assert.Equal(0.01, recorder.Sweeps.Single().XStep, 9);
            Assert.Equal(12, recorder.Sweeps.Single().SampleCount);
        }

        [Fact]
        public void TdgFilesNameChannelsByUnitAndScaleTheirColumns()
        {
            // The row "0.001;1;2" scales each column and the row "ms;V;A" gives the units. The
            // time values 0 to 11 in ms, scaled by 0.001, give a step of 0.001 s.
            var sb = new StringBuilder();
            sb.AppendLine("5");
            sb.AppendLine(";");
            sb.AppendLine("12");
            sb.AppendLine("0.001;1;2");
            sb.AppendLine("ms;V;A");
            for (int i = 0; i < 12; i++)
                sb.AppendLine(i + ";" + i + ";" + (i + 1));
            var recorder = Load(Write("tdg.txt", sb));

            Assert.Equal(new[] { "U", "I" }, recorder.Channels.Select(c => c.Name));
            Assert.Equal(new[] { "V", "A" }, recorder.Channels.Select(c => c.YUnits));
            Assert.Equal(0.001, recorder.Sweeps.Single().XStep, 9);
            // The A column is named I, and its values i + 1 are doubled by factor 2: indices 2 and
            // 3 (i = 1, 2) give 4 and 6.
            Assert.Equal(new[] { 4.0, 6.0 }, Samples(recorder, 1, 2, 2));
        }

        [Fact]
        public void TdgVersionFilesHoldOneTabSeparatedChannel()
        {
            var sb = new StringBuilder();
            sb.AppendLine("TDG Version 7");
            sb.AppendLine("");
            sb.AppendLine("Impulse");
            sb.AppendLine("12 bits, 12 samples");
            // The first column (i * 0.5) sets the step to 0.5. The single channel is named U, and
            // index 4 (i = 3) returns 3 * 3 = 9.
            for (int i = 0; i < 12; i++)
                sb.AppendLine(F(i * 0.5) + "\t" + F(i * i));
            var recorder = Load(Write("tdgv.asc", sb));

            Assert.Equal("U", recorder.Channels.Single().Name);
            Assert.Equal(0.5, recorder.Sweeps.Single().XStep, 9);
            Assert.Equal(new[] { 9.0, 16.0 }, Samples(recorder, 0, 4, 2));
        }

        [Fact]
        public void DeclinesFilesThatAreNotItsOwn()
        {
            var loader = new ASCIIRecordingLoader();
            var numbers = new StringBuilder("0;1\n1;2\n2;3\n");
            var prose = new StringBuilder("Dear reader,\nthis is a letter\nwith\nno\nheader\nat\nall\n");

            // Three plain numeric rows, a letter with no numbers, and a path that was never
            // written all score 0. For the missing file CanLoadRecording returns 0 rather than
            // throwing.
            Assert.Equal(0, loader.CanLoadRecording(Write("numbers.csv", numbers)));
            Assert.Equal(0, loader.CanLoadRecording(Write("letter.txt", prose)));
            Assert.Equal(0, loader.CanLoadRecording(Path.Combine(_dir, "gone.asc")));
        }
    }
}
