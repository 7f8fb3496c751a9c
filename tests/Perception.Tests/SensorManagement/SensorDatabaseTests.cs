/*
 * Exercises the sensor databases that SensorManager keeps. Each test opens a .sdf file in its own
 * temp folder, creates groups and sensors through the manager, then closes the file and opens it
 * again to see what was stored. Opening loads in the background, so OpenAndWait polls LoadingDB
 * before it looks the database up by path; SensorImportTests reuses this helper. SensorManager is
 * a singleton shared by all tests, so Dispose closes every database still open before it deletes
 * the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Perception.SensorManagement;
using PerceptionCommon;
using Xunit;

namespace Perception.Tests.SensorManagement
{
    public class SensorDatabaseTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix keeps each test instance on its own files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "SensorDbTests_" + Guid.NewGuid().ToString("N"));

        public SensorDatabaseTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // ToList is needed because Close takes the database out of DatabaseCollections during
            // the loop.
            foreach (ISensorDatabase database in SensorManager.Instance.DatabaseCollections.ToList())
                SensorManager.Instance.Close(database.Path);
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Returns the database listed under exactly this path, or null when the open added none,
        /// as happens for a missing file opened read-only.
        /// </summary>
        internal static ISensorDatabase OpenAndWait(string path, bool readOnly)
        {
            // Open reports success even where no database results. The read-only test below relies
            // on this: the assert passes, and the lookup then returns null.
            Assert.True(SensorManager.Instance.Open(path, readOnly));
            // Waits at most 600 × 50 ms = 30 s for the background load. After that the lookup runs
            // whether or not loading has finished.
            for (int i = 0; i < 600 && SensorManager.Instance.LoadingDB; i++)
                Thread.Sleep(50);
            return SensorManager.Instance.DatabaseCollections.FirstOrDefault(d => d.Path == path);
        }

        [Fact]
        public void SensorSavedToUserDatabaseIsFoundAfterReopening()
        {
            string path = Path.Combine(_folder, "UserSensors.sdf");
            ISensorDatabase database = OpenAndWait(path, false);
            Assert.NotNull(database);
            // A writable open of a missing path creates the file.
            Assert.True(File.Exists(path));

            ISensorGroup group = database.Groups.CreateGroup("Bench 1");
            ISensor sensor = SensorManager.Instance.CreateSensor(SensorType.VOLTAGE, "Pressure P1");
            sensor.Group = group;
            sensor.SerialNumber = "SN-4711";
            sensor.SetSetting(SensorSettingType.EngineeringUnit, "bar");
            SensorManager.Instance.Close(path);
            // Closing removes the database from DatabaseCollections, so the list is empty again.
            Assert.Empty(SensorManager.Instance.DatabaseCollections);

            database = OpenAndWait(path, false);
            // The lookup goes by UniqueName, which includes the group path. NotSame below shows
            // the sensor was read back as a new object, not returned as the one created above.
            ISensor found = SensorManager.Instance.GetSensorByUniqueName(sensor.UniqueName);
            Assert.NotNull(found);
            Assert.NotSame(sensor, found);
            Assert.Equal("SN-4711", found.SerialNumber);
            Assert.Equal("Bench 1", found.Group.Name);
            found.GetSetting(SensorSettingType.EngineeringUnit, out object unit);
            Assert.Equal("bar", unit);
        }
    
        [Fact]
        public void RemovedSensorIsNotLoadedAgain()
        {
            string path = Path.Combine(_folder, "UserSensors.sdf");
            ISensorDatabase database = OpenAndWait(path, false);
            ISensorGroup group = database.Groups.CreateGroup("Bench");
            ISensor kept = SensorManager.Instance.CreateSensor(SensorType.BRIDGE, "Kept");
            kept.Group = group;
            ISensor removed = SensorManager.Instance.CreateSensor(SensorType.BRIDGE, "Removed");
            removed.Group = group;

            // The sensor is removed while the database is still open, so after reopening only
            // "Kept" is loaded.
            SensorManager.Instance.RemoveSensor(removed);
            SensorManager.Instance.Close(path);

            database = OpenAndWait(path, false);
            Assert.Equal(new[] { "Kept" }, database.Sensors.Cast<ISensor>().Select(s => s.Name).ToArray());
        }

        [Fact]
        public void MissingFileOpenedReadOnlyIsNeitherCreatedNorListed()
        {
            string path = Path.Combine(_folder, "Vendor.sdf");
            bool errorReported = false;
            // The handler is kept in a variable so the same delegate can be unsubscribed in
            // finally, because the event belongs to the singleton and would otherwise outlive this
            // test.
            SensorManager.ErrorOccurredDelegate onError = () => errorReported = true;
            SensorManager.Instance.ErrorOccurred += onError;
            try
            {
                // Open returns true, yet no database is listed under the path.
                Assert.Null(OpenAndWait(path, true));
            }
            finally
            {
                SensorManager.Instance.ErrorOccurred -= onError;
            }
            Assert.True(errorReported);
            Assert.False(File.Exists(path));
            // No database is open at all, so there is no writable one.
            Assert.Null(SensorManager.Instance.GetWritableDatabase());
        }
    
        [Fact]
        public void TwoPointScalingIsStoredAndReadBack()
        {
            string path = Path.Combine(_folder, "UserSensors.sdf");
            ISensorDatabase database = OpenAndWait(path, false);
            ISensor sensor = SensorManager.Instance.CreateSensor(SensorType.VOLTAGE, "Flow");
            sensor.Group = database.Groups.CreateGroup("Bench");
            // The four values are two points, (0, 0) and (10, 250), stored with two-point linear
            // conversion.
            sensor.SetLinearizationSettings(SensorLinearizationType.Standard, new[] { 0.0, 0.0, 10.0, 250.0 }, SensorLinConversionType.TwoPointLinear);
            SensorManager.Instance.Close(path);

            OpenAndWait(path, false);
            ISensor found = SensorManager.Instance.GetSensorByUniqueName(sensor.UniqueName);
            // The points come back as an untyped Array of boxed doubles, which is why they are
            // compared as object[].
            found.GetLinearizationSettings(out SensorLinearizationType type, out Array points, out SensorLinConversionType conversion);
            Assert.Equal(SensorLinearizationType.Standard, type);
            Assert.Equal(SensorLinConversionType.TwoPointLinear, conversion);
            Assert.Equal(new object[] { 0.0, 0.0, 10.0, 250.0 }, points.Cast<object>().ToArray());
        }

        [Fact]
        public void ABridgeSensorWhoseStoredWiringIsEmptyIsLoadedWithTheRest()
        {
            string path = Path.Combine(_folder, "UserSensors.sdf");
            ISensorDatabase database = OpenAndWait(path, false);
            ISensor sensor = SensorManager.Instance.CreateSensor(SensorType.BRIDGE, "Load cell");
            sensor.Group = database.Groups.CreateGroup("Bench");
            // The manager closes the file before it is changed directly below.
            SensorManager.Instance.Close(path);

            // A row written by another program, with no wiring stored.
            using (var connection = new System.Data.SqlServerCe.SqlCeConnection("Data Source='" + path + "'"))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // Clears Wiring on every SenPara row. The assert that exactly one row changed
                // shows that the file holds only the load cell.
                command.CommandText = "UPDATE SenPara SET Wiring = NULL";
                Assert.Equal(1, command.ExecuteNonQuery());
            }

            database = OpenAndWait(path, false);
            // The null wiring does not stop the load: the database is listed and the sensor is in
            // it.
            Assert.NotNull(database);
            Assert.Equal(new[] { "Load cell" }, database.Sensors.Cast<ISensor>().Select(s => s.Name).ToArray());
        }

        [Fact]
        public void AGroupRenamedOnItsMoveTakesThePathOfItsNewParent()
        {
            string path = Path.Combine(_folder, "UserSensors.sdf");
            ISensorDatabase database = OpenAndWait(path, false);
            ISensorGroup bench = database.Groups.CreateGroup("Bench");
            ISensorGroup rig = database.Groups.CreateGroup("Rig");
            ISensorGroup moved = bench.Groups.CreateGroup("Strain");
            // A second "Strain" under Rig makes the move below collide by name.
            rig.Groups.CreateGroup("Strain");
            // Rig's path is taken before the move, to build the expected unique name.
            string rigPath = rig.UniqueName;

            // Not merged: the moved group keeps its own contents under a new name.
            using (var driver = new Perception.Tests.Cloud.DialogDriver(Perception.Tests.Cloud.DialogDriver.MessageBox("Merge", System.Windows.Forms.DialogResult.No)))
            {
                moved.Parent = rig;
                Assert.Equal(0, driver.Remaining);
            }

            // Declining the merge renames the moved group with a numeric suffix, so "Strain"
            // becomes "Strain_001".
            Assert.Equal("Strain_001", moved.Name);
            Assert.Same(rig, moved.Parent);
            // The unique name is the new parent's unique name, then the splitter, then the new
            // name.
            Assert.Equal(rigPath + SensorManager.SENSORNAMEPARTSPLITTER + "Strain_001", moved.UniqueName);
        }

        [Fact]
        public void ASensorRenamedOnItsMoveTakesThePathOfItsNewGroup()
        {
            string path = Path.Combine(_folder, "UserSensors.sdf");
            ISensorDatabase database = OpenAndWait(path, false);
            ISensorGroup bench = database.Groups.CreateGroup("Bench");
            ISensorGroup rig = database.Groups.CreateGroup("Rig");
            ISensor moved = SensorManager.Instance.CreateSensor(SensorType.VOLTAGE, "Pressure P1");
            moved.Group = bench;
            // A sensor of the same name already in Rig forces a rename on the move.
            SensorManager.Instance.CreateSensor(SensorType.VOLTAGE, "Pressure P1").Group = rig;
            string rigPath = rig.UniqueName;

            // Unlike the group move, this move has no dialog set up for it.
            moved.Group = rig;

            Assert.Equal("Pressure P1_001", moved.Name);
            Assert.Equal(rigPath + SensorManager.SENSORNAMEPARTSPLITTER + "Pressure P1_001", moved.UniqueName);
            // The unique name (as a configuration keeps it) finds the sensor after reopening.
            string uniqueName = moved.UniqueName;
            SensorManager.Instance.Close(path);
            OpenAndWait(path, false);
            ISensor found = SensorManager.Instance.GetSensorByUniqueName(uniqueName);
            Assert.NotNull(found);
            // Found by its renamed unique name, the sensor sits in Rig.
            Assert.Equal("Rig", found.Group.Name);
        }

        [Fact]
        public void ASensorWithoutGroupIsDuplicated()
        {
            string path = Path.Combine(_folder, "UserSensors.sdf");
            OpenAndWait(path, false);
            ISensor sensor = SensorManager.Instance.CreateSensor(SensorType.VOLTAGE, "Pressure P1");
            sensor.SetSetting(SensorSettingType.EngineeringUnit, "bar");

            // The sensor has no group, and the copy has none either but carries the unit setting
            // over.
            ISensor copy = SensorManager.Instance.Duplicate(sensor);

            Assert.NotSame(sensor, copy);
            Assert.Null(copy.Group);
            copy.GetSetting(SensorSettingType.EngineeringUnit, out object unit);
            Assert.Equal("bar", unit);
        }
    }
}
