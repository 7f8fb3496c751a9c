/*
 * Builds small recordings as NSS storage files and merges them with PNRFMerge into a single file.
 * The merged file is read back through PNRFSettingsProvider and RecordingInfo. Each recording has
 * a System storage with recording info, optional engine settings and an Administration storage
 * with mainframe info, settings blob, vnorms, linearizations and one data byte. Other tests check
 * how the settings provider falls back and how RecordingTime values order and compare. xUnit
 * creates a new instance per test, so the constructor and Dispose give each test its own directory
 * and delete it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Perception.NSS;
using Perception.NSS.Helper;
using Perception.PNRF;
using Perception.PNRF.Merge;
using Perception.PNRF.Settings;
using Xunit;

namespace Perception.Tests.PNRF
{
    public class PNRFTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps test instances from sharing or deleting each other's folders.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "pnrf_" + Guid.NewGuid().ToString("N"));

        public PNRFTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static void Put(NSSStorageHelper storage, string name, byte[] data)
        {
            // The written count is returned through ref but is not checked.
            int written = 0;
            storage.CreateStream(name, nssFlags.READ | nssFlags.WRITE).Write(data, data.Length, ref written);
        }

        private static void Put(NSSStorageHelper storage, string name, string text)
        {
            Put(storage, name, Encoding.UTF8.GetBytes(text));
        }

        private static byte[] Read(NSSStorageHelper storage, string name)
        {
            INSSStream stream = storage.OpenStream(name);
            // Only the size is used, to make a buffer that reads the whole stream.
            stream.GetInfo(out string b, out nssFlags f, out long size, out long t);
            var data = new byte[size];
            stream.Read(data, data.Length, out int read);
            return data;
        }

        /// <summary>
        /// Each record is 33 bytes: two ints, three doubles and a bool, with channel, y0 and the
        /// valid flag as the varying fields. Records are concatenated to make a VNorms stream.
        /// </summary>
        private static byte[] VNorm(int channel, double y0, bool valid)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(33); w.Write(channel); w.Write(0.0); w.Write(y0); w.Write(1.0); w.Write(valid);
            return ms.ToArray();
        }

        /// <summary>
        /// Each record is 12 bytes: two ints, then the content byte padded with three zeros. The id
        /// is what the merge matches on.
        /// </summary>
        private static byte[] Linearization(int id, byte content)
        {
            return BitConverter.GetBytes(12).Concat(BitConverter.GetBytes(id)).Concat(new byte[] { content, 0, 0, 0 }).ToArray();
        }

        /// <summary>A recording of one mainframe: start time, optional engine settings, the
        /// mainframe's admin storage with its blob, vnorms, linearizations and data.</summary>
        private string MakeRecording(string name, string mainframe, int day, string engineSettings, byte[] vnorms, byte[] linearizations, string settingsStream = "Settings.xml")
        {
            // The day goes both into the start time and into the single data byte. This lets a
            // test trace which recording each merged mainframe's data came from.
            string path = Path.Combine(_dir, name);
            var root = NSSStorageHelper.Create(path);
            var system = root.CreateStorage("System");
            Put(system, "RecordingInfo.xml", $"<RecordingInfo Year=\"2010\" Day=\"{day}\" Time=\"43230.5\" />");
            // With null, no Settings storage is created at all.
            if (engineSettings != null)
                Put(system.CreateStorage("Settings"), settingsStream, engineSettings);
            var admin = system.CreateStorage("Administration");
            Put(admin, "MainframeInfo.xml", $"<MainframeInfo NetworkName=\"{mainframe}\" IPAddress=\"127.0.0.1\" />");
            Put(admin, "Settings.blob", "blob of " + mainframe);
            Put(admin, "VNorms", vnorms);
            Put(admin, "Linearization", linearizations);
            Put(admin, "Continuous Data", new byte[] { (byte)day });
            // Flush writes the storages out before the merge opens the file.
            root.Flush();
            return path;
        }

        /// <summary>
        /// SaveInto may already be complete before the handler is attached, so IsCompleted is
        /// checked before waiting. The wait lasts at most 20 seconds, and the assert then fails if
        /// the merge is still running.
        /// </summary>
        private static IMergeProgress MergeAndWait(string destination, params string[] files)
        {
            var merge = new PNRFMerge { SingleFile = true };
            foreach (var f in files)
                merge.Add(f);
            var done = new ManualResetEventSlim();
            var progress = merge.SaveInto(destination, CancellationToken.None);
            progress.PropertyChanged += (s, e) => { if (progress.IsCompleted) done.Set(); };
            if (!progress.IsCompleted)
                done.Wait(TimeSpan.FromSeconds(20));
            Assert.True(progress.IsCompleted);
            return progress;
        }

        [Fact]
        public void MergeOfTwoRecordingsHoldsBoth()
        {
            // The later recording is added first, so the merge result shows ordering by start time
            // (day 15 before 20) rather than by the order of Add.
            string late = MakeRecording("late.pnrf", "MF2", 20, null, VNorm(1, 2, true), Linearization(1, 1));
            string early = MakeRecording("early.pnrf", "MF1", 15, "<Engine />", VNorm(1, 1, true), Linearization(1, 1));
            string merged = Path.Combine(_dir, "merged.pnrf");

            var progress = MergeAndWait(merged, late, early);

            Assert.True(progress.Succeeded);
            Assert.Equal(100, progress.Percent);
            var provider = new PNRFSettingsProvider(merged);
            Assert.Equal(new[] { "MF1", "MF2" }, provider.MainframeData.Select(m => m.NetworkName));
            // Only the early recording has engine settings, and each mainframe contributes one
            // blob. Index 2 is therefore MF2's blob.
            Assert.Equal(new[] { "Engine", "MainframeBlob", "MainframeBlob" },
                provider.Settings.Select(s => s.SettingsType.ToString()));
            Assert.Equal("blob of MF2", Encoding.UTF8.GetString(provider.Settings[2].Settings));
            Assert.Equal(new[] { "MF2" }, provider.Settings[2].MainframeNames);
            var info = new RecordingInfo(merged);
            Assert.Equal(15, info.StartTime.Day);
            var data = info.GetMainframeData().Select(m => Read(m.AdminStorage, "Continuous Data")[0]);
            // The data bytes 15 and 20 show the mainframes follow start order.
            Assert.Equal(new byte[] { 15, 20 }, data);
        }

        [Fact]
        public void MergingTheSameMainframeDropsDuplicateAndInvalidInfoElements()
        {
            string first = MakeRecording("a.pnrf", "MF1", 15, null,
                VNorm(1, 1, true).Concat(VNorm(2, 1, false)).ToArray(), Linearization(1, 1).Concat(Linearization(2, 2)).ToArray());
            string second = MakeRecording("b.pnrf", "MF1", 16, null,
                VNorm(1, 1, true).Concat(VNorm(3, 1, true)).ToArray(), Linearization(2, 9).Concat(Linearization(3, 3)).ToArray());
            string merged = Path.Combine(_dir, "merged.pnrf");

            Assert.True(MergeAndWait(merged, first, second).Succeeded);

            var admin = new RecordingInfo(merged).GetMainframeData().Single().AdminStorage;
            // Channel 2 is dropped as invalid, the second channel 1 as a duplicate, and channel 3
            // is added. That leaves channels 1 and 3.
            Assert.Equal(VNorm(1, 1, true).Concat(VNorm(3, 1, true)), Read(admin, "VNorms"));
            // Linearizations are told apart by their id alone: the second id 2 is dropped.
            Assert.Equal(Linearization(1, 1).Concat(Linearization(2, 2)).Concat(Linearization(3, 3)), Read(admin, "Linearization"));
        }

        [Fact]
        public void MergeFailsWithoutAnyRecordingOrWhenCancelled()
        {
            // The text file is not a storage and gone.pnrf is never created, so no recording can
            // be read.
            File.WriteAllText(Path.Combine(_dir, "text.pnrf"), "no storage");
            Assert.False(MergeAndWait(Path.Combine(_dir, "m1.pnrf"), Path.Combine(_dir, "text.pnrf"), Path.Combine(_dir, "gone.pnrf")).Succeeded);

            var merge = new PNRFMerge();
            merge.Add(MakeRecording("a.pnrf", "MF1", 15, null, new byte[0], new byte[0]));
            var cancelled = new CancellationTokenSource();
            // The token is already cancelled when SaveInto starts.
            cancelled.Cancel();
            var progress = merge.SaveInto(Path.Combine(_dir, "m2.pnrf"), cancelled.Token);
            // Polls the completion flag instead of subscribing to PropertyChanged.
            SpinWait.SpinUntil(() => progress.IsCompleted, TimeSpan.FromSeconds(20));
            Assert.False(progress.Succeeded);
        }

        [Fact]
        public void SettingsFallBackToTheCompressedEngineStream()
        {
            // Only the stream named Settings.xmlx is written, with no Settings.xml beside it.
            string file = MakeRecording("c.pnrf", "MF1", 15, "zipped", new byte[0], new byte[0], "Settings.xmlx");

            var settings = new PNRFSettingsProvider(file).Settings;

            Assert.Equal(SettingsInfoType.Engine, settings[0].SettingsType);
            var stream = PNRFSettingsProvider.StreamFromSettings(settings[0]);
            // The provider hands back the stream's text unchanged.
            Assert.Equal("zipped", new StreamReader(stream).ReadToEnd());
        }

        [Fact]
        public void RecordingTimesOrderByYearDayAndTimeWithEmptyOnesLast()
        {
            var times = new List<RecordingTime>
            {
                RecordingTime.Empty,
                new RecordingTime(2011, 1, 0),
                new RecordingTime(2010, 300, 5),
                new RecordingTime(2010, 300, 4.5),
            };

            // Uses RecordingTime's own ordering. Trace: (2010, 300, 4.5), (2010, 300, 5) and
            // (2011, 1, 0) come first, so the year decides before day and time, and Empty comes
            // last.
            var ordered = times.OrderBy(t => t).ToList();

            Assert.Equal(new[] { 4.5, 5, 0 }, ordered.Take(3).Select(t => t.Time));
            Assert.Equal(2011, ordered[2].Year);
            Assert.True(ordered[3].IsEmpty);
        }

        [Fact]
        public void TwoEmptyRecordingTimesCompareEqual()
        {
            IComparable empty = RecordingTime.Empty;

            // Goes through the non-generic IComparable: Empty compares equal to a time of all
            // zeros.
            Assert.Equal(0, empty.CompareTo(new RecordingTime(0, 0, 0)));
            Assert.Equal(0, RecordingTime.Empty.CompareTo(RecordingTime.Empty));
        }
    }
}
