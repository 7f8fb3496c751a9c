/*
 * Checks how the manager's active-recording collection follows the shared acquisition state. While
 * recording, it takes the recording file from the recording manager's folder and stores each added
 * batch in that file, and when the run ends it is emptied. Each test makes its own temporary
 * folder and installs a SetpointTestProgram as the program, so the stored streams stay in memory
 * and can be read back with Stored. The manager, the acquisition system and the recording manager
 * are singletons, so the constructor cleans the manager before a test runs. Dispose closes the
 * recording, returns to Idle, cleans up, clears the folder and program, then deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Xunit;

namespace Perception.Tests.SetpointData
{
    public class ActiveRecordingSetpointsTests : IDisposable
    {
        /// <summary>
        /// A new folder name for each test instance, so no two runs share files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ActiveRecordingSetpointsTests_" + Guid.NewGuid().ToString("N"));
        private readonly ISetpointsCollectionManager _manager = SetpointsCollectionManager.Instance;
        private readonly EngineRecordingManager _recordings = (EngineRecordingManager)RecordingManagerFactory.Create();
        private readonly EngineAcquisitionSystem _acquisition = EngineAcquisitionSystem.Instance;
        private readonly SetpointTestProgram _program = new SetpointTestProgram();
        /// <summary>
        /// Full path of the file the active set is expected to take; the constructor sets it.
        /// </summary>
        private readonly string _recording;

        public ActiveRecordingSetpointsTests()
        {
            Directory.CreateDirectory(_folder);
            _recording = Path.Combine(_folder, "Run1.pnrf");
            // StartRecording opens the recording by bare file name, and this folder is where it is
            // resolved, which is why the active FileName equals the full path in _recording.
            _recordings.CurrentFolderPath = _folder;
            ProgramProvider.Program = _program;
            // Cleanup drops collections left by earlier tests, so the Single() checks below see
            // only this test's sets.
            _manager.Cleanup();
        }

        public void Dispose()
        {
            // The recording is closed under both its full path and its bare name, because the
            // tests open it in both forms.
            _recordings.CloseRecording(_recording, "Active");
            _recordings.CloseRecording("Run1.pnrf", "Active");
            // The shared acquisition system is put back to Idle so the next test does not start in
            // the middle of a run.
            _acquisition.AcquisitionState = CtrlAcquisitionState.Idle;
            _manager.Cleanup();
            _recordings.CurrentFolderPath = null;
            ProgramProvider.Program = null;
            // The active set is stored in the background: a store still running may add a file while the folder goes.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    // The delete is tried again every 100 ms, 50 times (about five seconds). On
                    // the 51st failure the when filter is false and the IOException propagates.
                    Directory.Delete(_folder, true);
                    return;
                }
                catch (IOException) when (attempt < 50)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        private static Setpoint Setpoint(double time, double speed)
        {
            var setpoint = new Setpoint(time);
            setpoint.AddValue("Speed", speed, "RPM");
            return setpoint;
        }

        private int SavedEntries()
        {
            // Counts stored entries by splitting on the time tag: N tags give N + 1 pieces, so
            // minus one is N. A missing stream counts as zero.
            string stored = _program.Stored(_recording, "Setpoints", "Setpoints");
            return stored == null ? 0 : stored.Split(new[] { "<Date_and_Time>" }, StringSplitOptions.None).Length - 1;
        }

        /// <summary>A recording starts: the live set takes its file and the program's setpoints.</summary>
        private IWritableSetpoints StartRecording()
        {
            // The state becomes Recording before the recording is opened, which is the case in
            // which the active collection takes the file.
            _acquisition.AcquisitionState = CtrlAcquisitionState.Recording;
            _recordings.OpenRecording("Run1.pnrf", "Active");
            IWritableSetpoints setpoints = _manager.ActiveRecordingSetpointsCollection.CreateSetpoints("Setpoints", null);
            // Two batches under the same start time, one setpoint and then two, give the times 1,
            // 2 and 3.
            setpoints.AddSetpoints(new DateTime(2026, 2, 3, 4, 5, 6, DateTimeKind.Utc), new[] { Setpoint(1, 100) });
            setpoints.AddSetpoints(new DateTime(2026, 2, 3, 4, 5, 6, DateTimeKind.Utc), new[] { Setpoint(2, 200), Setpoint(3, 300) });
            return setpoints;
        }

        [Fact]
        public void ActiveSetGrowsWhileRecordingAndIsStoredInTheRecording()
        {
            IWritableSetpoints setpoints = StartRecording();

            IWritableSetpointsCollection active = _manager.ActiveRecordingSetpointsCollection;
            Assert.Equal("Active", active.ReferenceName);
            // Not stored online: the recording goes to the recording manager's folder.
            Assert.Equal(_recording, active.FileName);
            Assert.Contains(active, _manager.SetpointsCollections);
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, setpoints.Setpoints.Select(s => s.Time));
            Assert.Same(setpoints, _manager.Setpoints.Single());
            // WaitFor gives up silently after about five seconds, so if the store never reaches
            // three entries it is the next assertion that fails.
            SetpointTestProgram.WaitFor(() => SavedEntries() == 3);
            Assert.Equal(3, SavedEntries());
        }

        [Fact]
        public void AfterTheRunTheRecordingOpensFromItsFileUnderActive()
        {
            IWritableSetpoints setpoints = StartRecording();
            IWritableSetpointsCollection active = _manager.ActiveRecordingSetpointsCollection;
            SetpointTestProgram.WaitFor(() => SavedEntries() == 3);

            // The run ends: the live set is emptied and let go of the file.
            _acquisition.AcquisitionState = CtrlAcquisitionState.Done;
            Assert.Empty(setpoints.Setpoints);
            // The released file name is the empty string, not null.
            Assert.Equal(string.Empty, active.FileName);
            Assert.Same(active, _manager.SetpointsCollections.Single());

            // Opened while idle, the recording is read from its file as a set of its own.
            _acquisition.AcquisitionState = CtrlAcquisitionState.Idle;
            _recordings.OpenRecording(_recording, "Active");
            ISetpointsCollection recorded = _manager.SetpointsCollections.Single();
            Assert.NotSame(active, recorded);
            Assert.Equal("Active", recorded.ReferenceName);
            ISetpoints set = recorded.Setpoints.Single();
            // Read back from the file, the set has the default name ePowerSuite, not the stream
            // name Setpoints it was stored under.
            Assert.Equal("ePowerSuite", set.Name);
            Assert.Equal(new[] { 100.0, 200.0, 300.0 }, set.Setpoints.Select(s => s["Speed"].Value));

            // Closed again, the empty live set is back.
            _recordings.CloseRecording(_recording, "Active");
            // Closing the recording removes the collection read from the file, so the live one is
            // the only collection again.
            Assert.Same(active, _manager.SetpointsCollections.Single());
        }

        [Fact]
        public void OnlyTheFirstEndOfARunEmptiesTheLiveSet()
        {
            IWritableSetpoints setpoints = StartRecording();
            _acquisition.AcquisitionState = CtrlAcquisitionState.Done;
            // After Done has emptied the set, a fourth setpoint is added to it.
            setpoints.AddSetpoints(null, new[] { Setpoint(4, 400) });

            // A second end of the run with no Idle between leaves that setpoint in place.
            _acquisition.AcquisitionState = CtrlAcquisitionState.CompleteError;
            Assert.Single(setpoints.Setpoints);

            // Passing through Idle arms the next end of a run, which then empties the set.
            _acquisition.AcquisitionState = CtrlAcquisitionState.Idle;
            _acquisition.AcquisitionState = CtrlAcquisitionState.CompleteError;
            Assert.Empty(setpoints.Setpoints);
        }
    }
}
