/*
 * Tests RecordingSettingsViewModel on an EngineAcquisitionSystem passed as both of its constructor
 * arguments, so whatever the model writes can be read back from _system. Each test gets a new
 * system and an empty temporary folder, which Dispose deletes with its contents. The model passes
 * values to the system only when they are valid. Refused input leaves the system unchanged and
 * raises PropertyChanged, so the view shows the old value again. Changes to the system's values,
 * capabilities, acquisition state and mainframes flow back to the model until it is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Perception.Controls.Engine.ViewModels;
using Perception.ILO.Engine;
using Xunit;

namespace Perception.Tests.ControlsEngine
{
    /// <summary>Recording file settings of the cockpit, through the view model on the engine stand-in.</summary>
    public class RecordingSettingsTests : IDisposable
    {
        private readonly EngineAcquisitionSystem _system = new EngineAcquisitionSystem();
        /// <summary>
        /// A Guid in the folder name keeps repeated or parallel runs apart. The folder is created
        /// in the constructor because the model takes only existing folders.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "RecordingSettingsTests_" + Guid.NewGuid().ToString("N"));

        public RecordingSettingsTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private RecordingSettingsViewModel Model()
        {
            return new RecordingSettingsViewModel(_system, _system);
        }

        [Fact]
        public void NameSequenceNumberAndFolderGoToTheRecordingSetup()
        {
            var model = Model();
            model.RecordingName = "Run";
            model.SequenceNumber = "12";
            model.WorkbenchStoragePath = _folder;

            Assert.Equal("Run", _system.RecordingName);
            // The text "12" is stored as the unsigned number 12, while the model shows it padded
            // to three digits as "012".
            Assert.Equal(12u, _system.SequenceNumber);
            Assert.Equal(_folder, _system.Folder);
            Assert.Equal("012", model.SequenceNumber);
        }

        [Fact]
        public void ASequenceNumberThatIsNoNumberIsRefusedAndShownAgain()
        {
            var model = Model();
            _system.SequenceNumber = 7;
            var changes = new List<string>();
            ((INotifyPropertyChanged)model).PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            // Negative text, 4294967296 (one past the uint maximum) and empty text are all
            // refused. Each refusal still raises one SequenceNumber change, three in all.
            model.SequenceNumber = "-3";
            model.SequenceNumber = "4294967296";
            model.SequenceNumber = "";
            Assert.Equal(7u, _system.SequenceNumber);
            Assert.Equal(new[] { "SequenceNumber", "SequenceNumber", "SequenceNumber" }, changes);

            // Setting the value the system already holds changes nothing. A later change made on
            // the system appears in the model, and "1234" shows that padding only fills shorter
            // numbers up to three digits.
            model.SequenceNumber = "7";
            Assert.Equal(7u, _system.SequenceNumber);
            _system.SequenceNumber = 1234;
            Assert.Equal("1234", model.SequenceNumber);
        }

        [Fact]
        public void OnlyAnExistingFolderIsTaken()
        {
            _system.Folder = _folder;
            var model = Model();
            // A missing subfolder, null and empty text are all refused, and the model keeps
            // showing the folder the system holds.
            model.WorkbenchStoragePath = Path.Combine(_folder, "missing");
            model.WorkbenchStoragePath = null;
            model.WorkbenchStoragePath = "";
            Assert.Equal(_folder, _system.Folder);
            Assert.Equal(_folder, model.WorkbenchStoragePath);
        }

        [Fact]
        public void StorageLocationFollowsTheSetupAndTheOfferedLocations()
        {
            _system.DiskLocation = CtrlDiskLocation.CTRL_DISK_LOCATION_PC;
            var model = Model();
            Assert.True(model.IsLocationPC);
            Assert.False(model.IsLocationMainframe);
            Assert.False(model.LocationMfVisible);

            // The capability lists the offered locations as ints. Offering a mainframe location
            // makes the mainframe choice visible.
            _system.Capabilities.Set("DiskLocation", true, null, new object[] { (int)CtrlDiskLocation.CTRL_DISK_LOCATION_PC, (int)CtrlDiskLocation.CTRL_DISK_LOCATION_MF_LOCAL });
            Assert.True(model.LocationMfVisible);

            // Choosing mainframe writes CTRL_DISK_LOCATION_MF, while MF_LOCAL set on the system
            // also reads as mainframe. The PC and mainframe flags are always opposite.
            model.IsLocationMainframe = true;
            Assert.Equal(CtrlDiskLocation.CTRL_DISK_LOCATION_MF, _system.DiskLocation);
            Assert.False(model.IsLocationPC);

            _system.DiskLocation = CtrlDiskLocation.CTRL_DISK_LOCATION_MF_LOCAL;
            Assert.True(model.IsLocationMainframe);
            model.IsLocationPC = true;
            Assert.Equal(CtrlDiskLocation.CTRL_DISK_LOCATION_PC, _system.DiskLocation);
            Assert.False(model.IsLocationMainframe);
        }

        [Fact]
        public void SettingsAreLockedWhileRecordingAndWhereTheEngineForbidsThem()
        {
            var model = Model();
            // A capability can lock a single setting: the sequence number is locked while the
            // recording name stays enabled.
            _system.Capabilities.Set("SequenceNumber", false, null, null);
            Assert.True(model.IsEnabledRecordingName);
            Assert.False(model.IsEnabledSequenceNumber);

            var changes = new List<string>();
            ((INotifyPropertyChanged)model).PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            // Recording locks the name, folder and location whatever the capabilities say, and
            // each lock is announced through PropertyChanged.
            _system.AcquisitionState = CtrlAcquisitionState.Recording;
            Assert.False(model.IsEnabledRecordingName);
            Assert.False(model.IsEnabledFolder);
            Assert.False(model.IsEnabledSelectStorageLocation);
            Assert.Contains("IsEnabledRecordingName", changes);
        }

        [Fact]
        public void MainframeStorageCountsOnlyWhenEveryMainframeHasIt()
        {
            var model = Model();
            Assert.False(model.HasMainframeStorage);

            var first = new EngineMainframe("GEN7i-1") { StoragePath = @"D:\Recordings" };
            var second = new EngineMainframe("GEN7i-2");
            var changes = new List<string>();
            ((INotifyPropertyChanged)model).PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            // One mainframe with a storage path is enough to turn the flag on. Adding a second
            // mainframe without one turns it off again, because every mainframe must have storage.
            _system.AddMainframe(first);
            Assert.True(model.HasMainframeStorage);
            Assert.Contains("HasMainframeStorage", changes);

            _system.AddMainframe(second);
            Assert.False(model.HasMainframeStorage);
        }

        [Fact]
        public void ADisposedModelNoLongerFollowsTheSetup()
        {
            var model = Model();
            var changes = new List<string>();
            ((INotifyPropertyChanged)model).PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            // After Dispose, name, state and mainframe changes on the system must raise no
            // notifications from the model.
            model.Dispose();
            _system.RecordingName = "After";
            _system.AcquisitionState = CtrlAcquisitionState.Recording;
            _system.AddMainframe(new EngineMainframe("GEN7i-1"));
            Assert.Empty(changes);
        }
    }
}
