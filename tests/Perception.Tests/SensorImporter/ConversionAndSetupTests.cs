/*
 * Checks how the sensor importer turns text from a sensor file into field values, and how its
 * import setup is saved and loaded. A value passes through the field's conversion table first and
 * is then parsed by the field's value type. A conversion table also survives saving a field to XML
 * and loading it into a new field. The shared SensorImportManager field convertor is cleared
 * before and after each test, and setup files go to a temporary folder that is deleted on dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Perception.SensorImporter;
using Xunit;

namespace Perception.Tests.SensorImporter
{
    public class ConversionAndSetupTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ImportSetupTests_" + Guid.NewGuid().ToString("N"));

        public ConversionAndSetupTests()
        {
            Directory.CreateDirectory(_folder);
            // The field convertor belongs to the shared manager instance; clearing it at both ends
            // keeps one test's pairs from reaching another.
            SensorImportManager.Instance.FieldConvertor.Clear(false);
        }

        public void Dispose()
        {
            SensorImportManager.Instance.FieldConvertor.Clear(false);
            Directory.Delete(_folder, true);
        }

        private static DestinationSensorField Field(string databaseFieldName)
        {
            return DestinationSensorFields.Instance.GetDestinationSensorFieldByDataBaseFieldName(databaseFieldName);
        }

        [Fact]
        public void FieldValuesPassTheConversionTableAndThenTheFieldType()
        {
            DestinationSensorField coupling = Field("SignalCoupling");
            coupling.ValueConvertor.ClearAll();
            // The pair maps the source text Wechsel to 2; the assertions show that the match
            // ignores case and surrounding spaces and that the result is then parsed as a double.
            coupling.ValueConvertor.ConversionPairs.Add(new ConversionPair("Wechsel", "2", "AC"));
            try
            {
                Assert.Equal(2.0, coupling.GetConvertedValue(" wechsel "));
                // Text that is not in the table passes straight to the field type, giving 7.0.
                Assert.Equal(7.0, coupling.GetConvertedValue("7"));
            }
            finally
            {
                // The field comes from the shared DestinationSensorFields instance, so its table
                // is emptied again even if an assertion fails.
                coupling.ValueConvertor.ClearAll();
            }

            // UniqueSensor is read as a boolean: " x " gives true and "nein" gives false. Range
            // parses "2.5" and gives NaN for unparsable text instead of throwing.
            Assert.Equal(true, Field("UniqueSensor").GetConvertedValue(" x "));
            Assert.Equal(false, Field("UniqueSensor").GetConvertedValue("nein"));
            Assert.Equal(2.5, Field("Range").GetConvertedValue("2.5"));
            Assert.True(double.IsNaN((double)Field("Range").GetConvertedValue("n/a")));
        }

        [Fact]
        public void AFieldWithoutATableGetsTheSavedTableBackFromXml()
        {
            var saved = new DestinationSensorField("Coupling", "Coupling", false, PerceptionCommon.SensorSettingType.Type_basic, SettingValueType.ValDouble);
            saved.ValueConvertor = new ValueConvertor();
            saved.ValueConvertor.ConversionPairs.Add(new ConversionPair("Wechsel", "2", "AC"));
            var doc = new XmlDocument();
            XmlNode node = doc.AppendChild(doc.CreateElement("Coupling"));
            // SaveToXml writes the conversion table into the node; loading that node into a field
            // created without a table restores the Wechsel pair.
            saved.SaveToXml(doc, node);

            var loaded = new DestinationSensorField("Coupling", "Coupling", false, PerceptionCommon.SensorSettingType.Type_basic, SettingValueType.ValDouble);
            Assert.True(loaded.LoadFromXml(node));
            Assert.True(loaded.HasConversionTable);
            Assert.Equal(2.0, loaded.GetConvertedValue(" wechsel "));
        }

        [Fact]
        public void ImportSetupIsSavedAsXmlAndLoadedBack()
        {
            string name = Field("Name").Name;
            // Maps the source column Sensor to the Name field. After saving, clearing and loading,
            // a lookup of "sensor" in lower case still finds it.
            SensorImportManager.Instance.FieldConvertor.AddConversionPair(new ConversionPair("Sensor", name, name));
            var form = new SensorImportForm();
            form.Initialize(null);
            string file = Path.Combine(_folder, "setup.xml");

            Assert.True(form.SaveToFile(file, false));
            var saved = new XmlDocument();
            saved.Load(file);
            Assert.Equal("SensorSettings", saved.DocumentElement.Name);
            // The saved file's root element is SensorSettings, with a
            // SensorImport/DefaultSensorType element below it.
            Assert.NotNull(saved.DocumentElement.SelectSingleNode("SensorImport/DefaultSensorType"));

            // Clearing first means the mapping found afterwards can only come from the file.
            SensorImportManager.Instance.FieldConvertor.Clear(false);
            Assert.True(form.LoadFromFile(file, false));
            Assert.Equal(name, SensorImportManager.Instance.FieldConvertor.GetDestinationField("sensor"));
        }
    }
}
