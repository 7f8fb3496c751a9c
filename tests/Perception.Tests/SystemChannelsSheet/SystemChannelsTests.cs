/*
 * Exercises the system-channel feature against a CtrlSystemChannelMgrClass engine: the sheet's
 * start, stop, pause and resume buttons, and how channel values reach recordings. xUnit makes a
 * new instance per test, so each test gets its own engine and a SystemChannels built on it. Tests
 * add SystemChannel objects, drive StartMeasurement, PauseMeasurement, ContinueMeasurement and
 * StopMeasurement, and set values with SetValue. They then read what was written through the
 * engine's Recordings: one per measurement, each with a single mainframe whose recorders are named
 * after channel categories.
 */
using System.Linq;
using System.Windows.Forms;
using Perception.ILO.Engine;
using Perception.Sheets.SystemChannels;
using Perception.SystemChannels;
using Perception.Tests.Sheets;
using PNRFRecordingWriter;
using Xunit;

namespace Perception.Tests.SystemChannelsSheet
{
    public class SystemChannelsTests
    {
        /// <summary>
        /// The engine is what the SystemChannels writes into and what the assertions inspect.
        /// </summary>
        private readonly CtrlSystemChannelMgrClass _engine = new CtrlSystemChannelMgrClass();
        private readonly ISystemChannels _channels;

        public SystemChannelsTests()
        {
            _channels = new Perception.SystemChannels.SystemChannels(_engine);
        }

        /// <summary>
        /// Single throws unless the recording has exactly one mainframe and exactly one recorder
        /// with that name, so the helper also checks that a category never gets two recorders.
        /// </summary>
        private RWRecorderClass Recorder(int recording, string name)
        {
            return _engine.Recordings[recording].Mainframes.Single().Recorders.Single(r => r.Name == name);
        }

        [Fact]
        public void SheetIsOpenedByTheSheetManagerAndItsButtonsFollowTheMeasurement()
        {
            ISheet sheet = SheetHost.Open(typeof(SystemChannelSheet), null);
            using (Form form = SheetHost.Show(sheet))
            {
                Assert.Equal("System channels", sheet.UserName);
                Assert.Null(sheet.GetDynamicMenu());
                Control.ControlCollection controls = ((Control)sheet).Controls;
                var start = (Button)controls["btnStartSystemChannelMeasurement"];
                var stop = (Button)controls["btnStopSystemChannelMeasurement"];
                var pause = (Button)controls["btnPauseSystemChannelMeasurement"];
                var resume = (Button)controls["btnContinueSystemChannelMeasurement"];
                Assert.Equal("Start", start.Text);
                // Before any measurement only Start can be pressed.
                Assert.True(start.Enabled && !stop.Enabled && !pause.Enabled && !resume.Enabled);

                start.PerformClick();
                // Each click moves the sheet through the measurement states, and only the buttons
                // that fit the new state stay enabled.
                Assert.True(!start.Enabled && stop.Enabled && pause.Enabled && !resume.Enabled);
                pause.PerformClick();
                Assert.True(!pause.Enabled && resume.Enabled);
                resume.PerformClick();
                Assert.True(pause.Enabled && !resume.Enabled);
                stop.PerformClick();
                Assert.True(start.Enabled && !stop.Enabled && !pause.Enabled);

                // The restored sheet is not put on the form, so it is disposed on its own.
                ISheet restored = SheetHost.SaveAndRestore(sheet);
                Assert.IsType<SystemChannelSheet>(restored);
                ((Control)restored).Dispose();
                form.Close();
            }
        }

        [Fact]
        public void ValuesAreWrittenWhileRecordingAndNoneWhilePaused()
        {
            // Category "Memory", channel "Used", units "MB"; the data below shows 10.0 as the
            // first value the recording takes in.
            var channel = new SystemChannel("Memory", "Used", "MB", 10.0, 0.0);
            _channels.Add(channel);
            _channels.StartMeasurement();
            channel.SetValue(1.0, 11.0);
            _channels.PauseMeasurement();
            channel.SetValue(2.0, 12.0);
            _channels.ContinueMeasurement();
            channel.SetValue(3.0, 13.0);
            _channels.StopMeasurement();
            // Of the four SetValue calls, only the first and third fall inside recording periods;
            // the second is made while paused and the fourth after stopping.
            channel.SetValue(4.0, 14.0);

            RWRecorderClass recorder = Recorder(0, "Memory");
            // Channel values go into a recorder whose storage mode is variable continuous.
            Assert.Equal(RWStorageMode.rwStorageMode_VARIABLE_CONTINUOUS, recorder.StorageMode);
            RWChannelClass written = recorder.Channels.Single();
            Assert.Equal("Used", written.Name);
            Assert.Equal("MB", written.Units);
            double[] data = recorder.Segments.Single().GetData(written.Index);
            // The first point is the value the channel had when the measurement took it in.
            Assert.Equal(new[] { 10.0, 1.0, 11.0, 3.0, 13.0 }, data.Skip(1));
            // Once measurement stops, the engine's Attached list is empty.
            Assert.Empty(_engine.Attached);
        }

        [Fact]
        public void CategoriesShareARecorderWhateverTheCaseAndEachChannelItsIndex()
        {
            var used = new SystemChannel("Memory", "Used", "MB", 1.0, 0.0);
            // "MEMORY" differs from "Memory" only in case, and the assertions show it joins the
            // same recorder.
            var free = new SystemChannel("MEMORY", "Free", "MB", 2.0, 0.0);
            var load = new SystemChannel("Cpu", "Load", "%", 3.0, 0.0);
            _channels.Add(used);
            // Adding the same channel twice still gives one "Used" channel in the recording.
            _channels.Add(used);
            _channels.StartMeasurement();
            // Channels added while measuring go straight into the recording.
            _channels.Add(free);
            _channels.Add(load);
            free.SetValue(5.0, 7.0);

            RWRecorderClass memory = Recorder(0, "Memory");
            Assert.Equal(new[] { "Used", "Free" }, memory.Channels.Select(c => c.Name));
            // Channel indexes start at 1 and follow the order in which channels joined the
            // recorder.
            Assert.Equal(new[] { 1, 2 }, memory.Channels.Select(c => c.Index));
            Assert.NotEqual(memory.Channels[0].Color, memory.Channels[1].Color);
            // Index 2 is "Free": its first value 2.0 is followed by the 5.0/7.0 pair set during
            // the measurement.
            Assert.Equal(new[] { 2.0, 5.0, 7.0 }, memory.Segments.Single().GetData(2).Skip(1));
            Assert.Single(Recorder(0, "Cpu").Channels);
            _channels.StopMeasurement();

            // A new measurement makes a new recording with new recorders for every listed channel.
            _channels.StartMeasurement();
            Assert.Equal(2, _engine.Recordings.Count);
            // The second recording's Memory recorder again holds both "Used" and "Free", because
            // both are still listed.
            Assert.Equal(2, Recorder(1, "Memory").Channels.Count);
            // Removing a channel mid-measurement stops its writing, so the Cpu data keeps only its
            // first value 3.0 and not 6.0/9.0.
            _channels.Remove(load);
            load.SetValue(6.0, 9.0);
            Assert.Equal(new[] { 3.0 }, Recorder(1, "Cpu").Segments.Single().GetData(1).Skip(1));
            _channels.StopMeasurement();
        }

        [Fact]
        public void AChannelListedWhileIdleCanBeRemoved()
        {
            var channel = new SystemChannel("Memory", "Used", "MB", 1.0, 0.0);
            _channels.Add(channel);
            _channels.Remove(channel);
            _channels.StartMeasurement();
            // A channel removed before the start gets no recorder, so the mainframe has none.
            Assert.Empty(_engine.Recordings[0].Mainframes.Single().Recorders);
            _channels.StopMeasurement();
        }

        [Fact]
        public void MemoryTrackerRecordsTheProcessAndFreeMemoryInMegabytes()
        {
            // The tracker is not kept; constructing it is enough to list its two channels under
            // the "Memory" category, as the assertion below shows.
            new MemoryTracker(_channels);
            _channels.StartMeasurement();
            RWRecorderClass memory = Recorder(0, "Memory");
            Assert.Equal(new[] { "PerceptionUsed", "PerceptionAvailable" }, memory.Channels.Select(c => c.Name));
            double used = memory.Segments.Single().GetData(1)[1];
            // WorkingSet64 is in bytes; dividing by 1024 * 1024 gives megabytes, for example
            // 209715200 bytes is 200 MB.
            double workingSet = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / (1024.0 * 1024.0);
            // The recorded value is taken at another moment than this reading, so the check only
            // asks for a result within a factor of four either way.
            Assert.InRange(used, workingSet / 4, workingSet * 4);
            Assert.True(memory.Segments.Single().GetData(2)[1] > 0);
            _channels.StopMeasurement();
        }
    }
}
