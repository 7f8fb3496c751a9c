/*
 * Imports CAN database text files into the writable sensor database and checks the sensors that
 * result. Each test gets its own temporary folder and opens a user database in it. It then writes
 * a small .dbc file with one message and its signals, and calls the import. Dispose closes every
 * database the shared sensor manager still holds and then deletes the folder, so no test leaves an
 * open database behind for the next one.
 */
using System;
using System.IO;
using System.Linq;
using Perception.SensorManagement;
using PerceptionCommon;
using Xunit;

namespace Perception.Tests.SensorManagement
{
    public class CanImportTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "CanImportTests_" + Guid.NewGuid().ToString("N"));

        public CanImportTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The collection is copied first, so the loop does not enumerate the collection that
            // Close acts on.
            foreach (ISensorDatabase database in SensorManager.Instance.DatabaseCollections.ToList())
                SensorManager.Instance.Close(database.Path);
            Directory.Delete(_folder, true);
        }

        private string WriteDbc(params string[] lines)
        {
            // Every call writes the same file name, so a second call in one test would overwrite
            // the first file.
            string path = Path.Combine(_folder, "Engine.dbc");
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void DbcFileCreatesCanSensorsUnderTheImportedGroup()
        {
            string dbPath = Path.Combine(_folder, "User.sdf");
            SensorDatabaseTests.OpenAndWait(dbPath, false);
            string dbc = WriteDbc(
                "VERSION \"\"",
                "",
                "BO_ 100 EngineData: 8 Vector__XXX",
                " SG_ EngineSpeed : 0|16@1+ (0.25,0) [0|16383.75] \"rpm\" Vector__XXX",
                " SG_ OilTemp : 16|8@1- (1,-40) [-40|215] \"degC\" Vector__XXX");

            // OilTemp starts at bit 16, is signed (the minus sign) and scales by 1 with offset
            // -40. The asserts below read these values back from the sensor's settings.
            Assert.True(SensorManager.Instance.ImportCANDBC(dbc));

            ISensorDatabase database = SensorManager.Instance.GetWritableDatabase();
            Assert.Equal(2, database.Sensors.Cast<ISensor>().OfType<CANSensor>().Count());
            CANSensor oilTemp = database.Sensors.Cast<ISensor>().OfType<CANSensor>().Single(s => s.Name.EndsWith("OilTemp"));
            Assert.Equal("EngineData", oilTemp.Group.Name);
            // The signal's group is named after its message, and the group two levels above it is
            // named "Imported".
            Assert.Equal("Imported", oilTemp.Group.Parent.Parent.Name);
            oilTemp.GetSetting(SensorSettingType.CanBitStart, out object startBit);
            oilTemp.GetSetting(SensorSettingType.CanSignalOffset, out object offset);
            oilTemp.GetSetting(SensorSettingType.Range_UnitDescription, out object unit);
            Assert.Equal(16, startBit);
            Assert.Equal(-40.0, offset);
            Assert.Equal("degC", unit);
        }

        [Fact]
        public void FileWithoutVersionLineIsRefused()
        {
            SensorDatabaseTests.OpenAndWait(Path.Combine(_folder, "User.sdf"), false);
            string dbc = WriteDbc("BO_ 100 EngineData: 8 Vector__XXX", " SG_ EngineSpeed : 0|16@1+ (0.25,0) [0|16383.75] \"rpm\" Vector__XXX");

            // Without the VERSION line the import returns false and leaves the database with no
            // sensors.
            Assert.False(SensorManager.Instance.ImportCANDBC(dbc));
            Assert.Empty(SensorManager.Instance.GetWritableDatabase().Sensors.Cast<ISensor>());
        }
    }
}
