/*
 * Checks MeasurementManager, which is built on a WinForms Control. The tests cover the recording
 * states it reports as acquisition starts, previews and stops, and the formula results it reads
 * from the shared data pool. They also check how it swaps the acquisition stop flags and later
 * restores them. Whatever a test changes in the global pool or acquisition setup is put back in a
 * finally block so other tests are not affected.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DataSrcManager;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using RecordingInterface;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    /// <summary>The offset-angle measurement: the recording state of the engine's acquisition and the formula results it reads back.</summary>
    public class MeasurementManagerTests
    {
        [Fact]
        public void TheRecordingStateFollowsTheAcquisition()
        {
            var states = new List<RecordingState>();
            using (var owner = new Control())
            using (var manager = new MeasurementManager(owner))
            {
                // Every state change is recorded, so the list shows both the order of events and
                // how many there were.
                manager.OnRecordingStateChanged += states.Add;
                manager.StartAcquisition();
                manager.PreviewAcquisition();
                manager.StopAcquisition();
                // The second stop on an idle acquisition raises no event, so four calls give three
                // states.
                manager.StopAcquisition();
                Assert.Equal(new List<RecordingState> { RecordingState.Recording, RecordingState.Paused, RecordingState.Idle }, states);
                Assert.False(manager.HasCriticalError());
            }
        }

        [Fact]
        public void TheFormulaResultsAreReadFromTheDataPool()
        {
            // The pool is shared by the whole process, so the entries are cleared in the finally
            // block below.
            PoolEntries pool = new DataManagerClass().PoolEntries;
            // A boolean can be given as "Yes" or as 1.0, and both read as true. A float of 0.0
            // reads as false for the mechanical angle check, and 3.9 pole pairs is read back as 3.
            var sources = new Dictionary<string, ValueSource>
            {
                { "Formula.tmpx_equal_CycleMaster_detected", new ValueSource(DataSourceDataType.enumBoolean, "Yes") },
                { "Formula.tmpx_equal_sense_rot", new ValueSource(DataSourceDataType.enumFloat, 0.0) },
                { "Formula.tmpx_correct_num_pole_pairs", new ValueSource(DataSourceDataType.enumBoolean, 1.0) },
                { "Formula.tmpx_polepairs", new ValueSource(DataSourceDataType.enumFloat, 3.9) },
            };
            foreach (var source in sources)
                pool[source.Key].DataSource = source.Value;
            try
            {
                using (var owner = new Control())
                using (var manager = new MeasurementManager(owner))
                {
                    // GetDataSourceValues reports success once all four formula entries are found
                    // in the pool.
                    Assert.True(manager.GetDataSourceValues());
                    Assert.True(manager.CycleMasterDetected);
                    Assert.False(manager.CorrectMechanicalAngleSignal);
                    Assert.True(manager.CorrectNumberOfPolePairs);
                    // 3.9 becomes 3, so the value is cut down, not rounded to 4.
                    Assert.Equal(3, manager.PolePairs);
                }
            }
            finally
            {
                foreach (var source in sources)
                    pool[source.Key].DataSource = null;
            }
        }

        [Fact]
        public void RestoringTheAcquisitionSettingsBringsBackTheStopFlags()
        {
            // This acquisition setup is the one the manager changes. Its stop flags are saved here
            // and put back in finally.
            Perception.ILO.Engine.Interfaces.IAcquisitionSetup acquisitionSetup = Perception.ILO.Engine.CtrlAcquisitionSystemFactory.Create().AcquisitionSetup;
            Perception.ILO.Engine.CtrlRecordingStopMode previous = acquisitionSetup.StopFlags;
            try
            {
                acquisitionSetup.StopFlags = Perception.ILO.Engine.CtrlRecordingStopMode.TimeBased;
                using (var owner = new Control())
                using (var manager = new MeasurementManager(owner))
                {
                    var dataStorageMode = default(Perception.ILO.Engine.CtrlDataStorageMode);
                    long durationInSeconds = 0;
                    var diskLocation = default(Perception.ILO.Engine.CtrlDiskLocation);
                    var stopFlags = default(Perception.ILO.Engine.CtrlRecordingStopMode);
                    // The current settings are handed back through the ref arguments, and the stop
                    // flags become StopAtMemSize.
                    Assert.True(manager.SetCorrectAcqSettings(ref dataStorageMode, ref durationInSeconds, ref diskLocation, ref stopFlags));
                    Assert.Equal(Perception.ILO.Engine.CtrlRecordingStopMode.StopAtMemSize, acquisitionSetup.StopFlags);

                    // No stop flags are passed in, yet TimeBased comes back. That shows the
                    // manager keeps the earlier flags itself between these two calls.
                    Assert.True(manager.RestoreAcqSettings(dataStorageMode, durationInSeconds, diskLocation));
                    Assert.Equal(Perception.ILO.Engine.CtrlRecordingStopMode.TimeBased, acquisitionSetup.StopFlags);
                }
            }
            finally
            {
                acquisitionSetup.StopFlags = previous;
            }
        }

        /// <summary>A data source holding one value of a given type, as a formula result does.</summary>
        private class ValueSource : IDataSrc
        {
            /// <summary>
            /// The value is returned as given, whatever its type, and is read by GetValueAtTime.
            /// </summary>
            public ValueSource(DataSourceDataType dataType, object value)
            {
                DataType = dataType;
                Value = value;
            }

            public DataSourceDataType DataType { get; private set; }
            public object Value { get; private set; }
            public string Name { get { return "Formula"; } }
            public string XUnit { get { return "s"; } }
            public string YUnit { get { return string.Empty; } }
            public IProperties Properties { get { return null; } }
            public DataSourceStatus Status { get { return default(DataSourceStatus); } }
            public IDataSweeps Sweeps { get { return null; } }
            public DataSourceTimeInfo TimeInfo { get { return DataSourceTimeInfo.efixedInterval; } }
            /// <summary>
            /// Sweep data is never provided; only the single value is read.
            /// </summary>
            public void Data(double StartTime, double EndTime, out object Data) { Data = null; }
            public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid) { Year = YearDay = 0; Time = 0; Valid = false; }
            /// <summary>
            /// The same value is returned for every time, like a constant formula result.
            /// </summary>
            public object GetValueAtTime(double Time) { return Value; }
        }
    }
}
