/*
 * Drives the sensor list import from end to end. A text file written to a per-test temp folder is
 * read by the importer the manager picks, then loaded into the import screen through a generated
 * setup XML file, and finally imported into an open sensor database. SensorImportManager and
 * SensorManager are process-wide singletons, so the constructor and Dispose clear the column
 * mappings and close every database. Each test adds its mappings with MapColumn before it loads
 * the screen.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Perception.SensorImporter;
using Perception.SensorManagement;
using Perception.Tests.SensorManagement;
using PerceptionCommon;
using Xunit;

namespace Perception.Tests.SensorImporter
{
    public class SensorImportTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix gives each test instance its own folder, and Dispose deletes that folder
        /// recursively.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "SensorImportTests_" + Guid.NewGuid().ToString("N"));

        public SensorImportTests()
        {
            Directory.CreateDirectory(_folder);
            // Clears conversion pairs that a previous test left on the shared field convertor, so
            // each test starts with only the mappings it adds itself.
            SensorImportManager.Instance.FieldConvertor.Clear(false);
        }

        public void Dispose()
        {
            // ToList copies the list first, because Close takes each database out of
            // DatabaseCollections while the loop runs.
            foreach (ISensorDatabase database in SensorManager.Instance.DatabaseCollections.ToList())
                SensorManager.Instance.Close(database.Path);
            SensorImportManager.Instance.FieldConvertor.Clear(false);
            Directory.Delete(_folder, true);
        }

        private string Write(string name, params string[] lines)
        {
            string path = Path.Combine(_folder, name);
            File.WriteAllLines(path, lines, Encoding.Default);
            return path;
        }

        private static void MapColumn(string header, string databaseFieldName)
        {
            // Looks the destination field up by its database column name (such as "EngUnit") and
            // pairs the file's header with that field's Name, which is passed as both of the last
            // two arguments.
            string field = DestinationSensorFields.Instance.GetDestinationSensorFieldByDataBaseFieldName(databaseFieldName).Name;
            SensorImportManager.Instance.FieldConvertor.AddConversionPair(new ConversionPair(header, field, field));
        }

        [Fact]
        public void CsvReaderTakesTheSeparatorFromTheHeaderAndStopsAtTheFirstEmptyLine()
        {
            // The header holds both a ';' and a ','. The expected header below shows that ';' was
            // taken as the separator, so the comma stays inside "Unit,Comment".
            string csv = Write("sensors.txt", "Name;Unit,Comment", "P1;bar,first", "P2;mbar,second", "", "P3;Pa,after the gap");
            ISensorImport reader = SensorImportManager.Instance.GetSensorImporter(csv);
            Assert.IsType<CSVSensorImporter>(reader);

            Assert.True(reader.OpenSensorFile(csv, null));
            Assert.True(reader.ReadHeader(out string[] header));
            Assert.Equal(new[] { "Name", "Unit,Comment" }, header);
            Assert.True(reader.ReadNextLine(out object[] first));
            Assert.Equal(new object[] { "P1", "bar,first" }, first);
            Assert.True(reader.ReadNextLine(out object[] second));
            // The empty fourth line ends the reading, so P3, which comes after the gap, is never
            // returned.
            Assert.False(reader.ReadNextLine(out object[] afterGap));
            reader.CloseSensorFile();
        }

        private SourceGrid LoadIntoImportScreen(Form host, string csv)
        {
            // The import setup names the file; loading it reads the list into the grid with the columns mapped.
            var setup = new XmlDocument();
            XmlNode root = setup.AppendChild(setup.CreateElement("SensorSettings"));
            XmlNode import = root.AppendChild(setup.CreateElement("SensorImport"));
            import.AppendChild(setup.CreateElement("FileName")).InnerText = csv;
            // The manager writes its own settings into the same document under the root, beside
            // the FileName node built above.
            SensorImportManager.Instance.SaveToXml(setup, root);
            string setupFile = Path.Combine(_folder, "setup.xml");
            setup.Save(setupFile);

            var form = new SensorImportForm();
            form.Initialize(null);
            host.Controls.Add(form);
            // The form is initialized, hosted and shown before the load, as it is in the running
            // program.
            host.Show();
            Assert.True(form.LoadFromFile(setupFile, false));
            // Single fails the test unless exactly one control named "sourceGrid1" exists anywhere
            // in the form's control tree.
            return (SourceGrid)form.Controls.Find("sourceGrid1", true).Single();
        }

        [Fact]
        public void AColumnWhoseDestinationIsSetBackToTheEmptyEntryIsSkipped()
        {
            // A tab-separated file with one data line, whose three headers are mapped to three
            // different destination fields.
            string csv = Write("sensors.csv", "Unit\tSensor\tKind", "bar\tP1\tVoltage");
            MapColumn("Unit", "EngUnit");
            MapColumn("Sensor", "Name");
            MapColumn("Kind", "SensorType");

            using (var host = new Form())
            {
                SourceGrid grid = LoadIntoImportScreen(host, csv);
                // The user picks the empty entry of the first column's destination list.
                grid.dataGridView1.Rows[1].Cells[0].Value = "";

                // After the first column (Unit) is blanked, Name is still reported as used. Only
                // SensorType, and not EngUnit, comes back among the fields with a conversion
                // table.
                Assert.True(grid.IsDestinationFieldUsed("Name"));
                Assert.Equal(new[] { "SensorType" }, grid.GetDestinationFieldsWithConversionTable().Select(f => f.DatabaseFieldName));
            }
        }

        [Fact]
        public void SensorListFromCsvImportsIntoTheUserDatabaseOpenedBeforeAReadOnlyOne()
        {
            // The vendor file is first created by a writable open and then closed again, because a
            // missing file opened read-only is neither created nor listed (see
            // SensorDatabaseTests).
            string vendor = Path.Combine(_folder, "Vendor.sdf");
            SensorDatabaseTests.OpenAndWait(vendor, false);
            SensorManager.Instance.Close(vendor);
            SensorDatabaseTests.OpenAndWait(Path.Combine(_folder, "User.sdf"), false);
            // The user database is opened before the read-only vendor one. GetWritableDatabase
            // afterwards must return the user database, which is where the imported sensors are
            // looked for.
            SensorDatabaseTests.OpenAndWait(vendor, true);
            string csv = Write("sensors.csv", "Sensor\tKind\tUnit\tRig\tS/N", "P1\tVoltage\tbar\tRig A\t100", "P2\tVoltage\tmbar\tRig A\t101");
            MapColumn("Sensor", "Name");
            MapColumn("Kind", "SensorType");
            MapColumn("Unit", "EngUnit");
            MapColumn("Rig", "Group");
            MapColumn("S/N", "SerialNumber");

            using (var host = new Form())
            {
                SourceGrid grid = LoadIntoImportScreen(host, csv);
                // The grid holds the two data lines plus two more rows. Row 1 is the row whose
                // destination choice the previous test edits.
                Assert.Equal(4, grid.dataGridView1.RowCount);
                grid.ImportSensorData();
            }

            ISensorDatabase database = SensorManager.Instance.GetWritableDatabase();
            ISensor p2 = database.Sensors.Cast<ISensor>().Single(s => s.Name == "P2");
            Assert.IsType<VoltageSensor>(p2);
            Assert.Equal("Rig A", p2.Group.Name);
            Assert.Equal("101", p2.SerialNumber);
            p2.GetSetting(SensorSettingType.EngineeringUnit, out object unit);
            Assert.Equal("mbar", unit);
        }
    }
}
