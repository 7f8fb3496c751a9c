/*
 * Tests SetpointsCollectionManager.Open on csv, xml and recording (.pnrf) files. It also covers
 * saving sets back to files, the pool entry each set gets as a data source, unique or replacing
 * reference names, and files that fail to open or save. Each test works in its own temporary
 * folder, and the constructor and Dispose clean the shared manager so SetpointsCollections holds
 * only this test's collections. Recording files are read and written through
 * ProgramProvider.Program: tests that use recordings install a SetpointTestProgram, and Dispose
 * clears it.
 */
using System;
using System.IO;
using System.Linq;
using DataSrcManager;
using Perception.Common;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Xunit;

namespace Perception.Tests.SetpointData
{
    public class SetpointFileTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "SetpointFileTests_" + Guid.NewGuid().ToString("N"));
        private readonly ISetpointsCollectionManager _manager = SetpointsCollectionManager.Instance;

        /// <summary>
        /// A sample log whose comment lines carry the set name and start time. The empty Log yields
        /// no setpoint. The _x0020_ in element names is the XML encoding of a space, so the value
        /// name read back is "Inlet Temp". The first entry has no units element for that value, so
        /// its unit is empty.
        /// </summary>
        private const string Xml =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<!--Name = Bench run-->\n" +
            "<!--StartTimeUtc = 2026-03-01T08:30:00Z-->\n" +
            "<LogFile>\n" +
            "  <Log />\n" +
            "  <Log Valid=\"true\"><Date_and_Time>0.25</Date_and_Time><Torque>12.5</Torque><Torque_Units>Nm</Torque_Units><Inlet_x0020_Temp>40</Inlet_x0020_Temp></Log>\n" +
            "  <Log Valid=\"false\"><Date_and_Time>1.25</Date_and_Time><Torque>14</Torque><Torque_Units>Nm</Torque_Units><Inlet_x0020_Temp>41</Inlet_x0020_Temp><Inlet_x0020_Temp_Units>degC</Inlet_x0020_Temp_Units></Log>\n" +
            "</LogFile>\n";

        public SetpointFileTests()
        {
            Directory.CreateDirectory(_folder);
            _manager.Cleanup();
        }

        public void Dispose()
        {
            _manager.Cleanup();
            // Clearing the program keeps a later test from reading or writing recordings through
            // this test's program.
            ProgramProvider.Program = null;
            Directory.Delete(_folder, true);
        }

        private string Write(string name, string text)
        {
            string fileName = Path.Combine(_folder, name);
            File.WriteAllText(fileName, text);
            return fileName;
        }

        private static void AssertValue(ISetpoint setpoint, string name, double value, string unit)
        {
            Assert.Equal(value, setpoint[name].Value);
            Assert.Equal(unit, setpoint[name].Unit);
        }

        [Fact]
        public void CsvFileOpensWithNamesUnitsTimesAndValues()
        {
            // The header gives each value's name with its unit in parentheses, and a unit may
            // contain parentheses itself, as in l/(min). The cell n/a is not a number and reads
            // back as NaN.
            string fileName = Write("run.csv",
                "time, Torque (Nm), Speed (RPM), Flow (l/(min))\n" +
                "0.5, 10.25, 1500, 3.5\n" +
                "1.5, 20.5, 1750.5, n/a\n");

            // With false, a reference name already in use is not replaced; a suffix is added
            // instead, as OpenNamesCollectionsUniquelyOrReplacesThem shows.
            ISetpointsCollection collection = _manager.Open(fileName, "Bench", false);

            Assert.Contains(collection, _manager.SetpointsCollections);
            ISetpoints set = Assert.Single(collection.Setpoints);
            // A csv file carries no set name or start time, so the set gets the default name and a
            // null start time.
            Assert.Equal("ePowerSuite", set.Name);
            Assert.Null(set.StartTimeUtc);
            Assert.Equal(new[] { 0.5, 1.5 }, set.Setpoints.Select(s => s.Time));
            AssertValue(set.Setpoints[0], "Torque", 10.25, "Nm");
            AssertValue(set.Setpoints[0], "Speed", 1500, "RPM");
            AssertValue(set.Setpoints[0], "Flow", 3.5, "l/(min)");
            AssertValue(set.Setpoints[1], "Speed", 1750.5, "RPM");
            Assert.True(double.IsNaN(set.Setpoints[1]["Flow"].Value));
            Assert.Equal(new object[] { "Torque", "Speed", "Flow" }, set.ValueNamesProvider.Items);
            // The identifier is the reference name and the set name joined by a dot.
            Assert.Equal("Bench.ePowerSuite", set.Identifier);
            Assert.Same(set, _manager.Setpoints.Single());
        }

        [Fact]
        public void XmlFileOpensWithNameStartTimeValidityAndUnits()
        {
            ISetpointsCollection collection = _manager.Open(Write("run.xml", Xml), "Bench", false);

            ISetpoints set = Assert.Single(collection.Setpoints);
            Assert.Equal("Bench run", set.Name);
            Assert.Equal(new DateTime(2026, 3, 1, 8, 30, 0, DateTimeKind.Utc), set.StartTimeUtc);
            Assert.Equal(new[] { 0.25, 1.25 }, set.Setpoints.Select(s => s.Time));
            AssertValue(set.Setpoints[0], "Torque", 12.5, "Nm");
            AssertValue(set.Setpoints[0], "Inlet Temp", 40, string.Empty);
            AssertValue(set.Setpoints[1], "Inlet Temp", 41, "degC");
            // Valid="true" makes a setpoint both valid and checked. "false" clears both, so
            // ValidSetpoints leaves that setpoint out.
            Assert.True(set.Setpoints[0].IsValid && set.Setpoints[0].IsChecked);
            Assert.False(set.Setpoints[1].IsValid || set.Setpoints[1].IsChecked);
            Assert.Equal(new[] { 0.25 }, set.ValidSetpoints.Select(s => s.Time));
        }

        [Fact]
        public void SavedSetsOpenAgainWithTheirValidSetpoints()
        {
            ISetpoints set = _manager.Open(Write("run.xml", Xml), "Bench", false).Setpoints.Single();
            string xmlCopy = Path.Combine(_folder, "copy.xml");
            string csvCopy = Path.Combine(_folder, "copy.csv");

            // The file extension picks the format that is written.
            Assert.True(set.SaveToFile(xmlCopy));
            Assert.True(set.SaveToFile(csvCopy));

            ISetpoints fromXml = _manager.Open(xmlCopy, "XmlCopy", false).Setpoints.Single();
            Assert.Equal("Bench run", fromXml.Name);
            Assert.Equal(set.StartTimeUtc, fromXml.StartTimeUtc);
            // Only the valid setpoint is written, so the copy holds one setpoint, not two.
            ISetpoint setpoint = Assert.Single(fromXml.Setpoints);
            Assert.Equal(0.25, setpoint.Time);
            AssertValue(setpoint, "Torque", 12.5, "Nm");
            AssertValue(setpoint, "Inlet Temp", 40, string.Empty);

            ISetpoints fromCsv = _manager.Open(csvCopy, "CsvCopy", false).Setpoints.Single();
            // The csv header starts with the time-column key and writes an empty unit as empty
            // parentheses.
            Assert.Equal("IDS_SETPOINT_TRIGGERTIME,Torque (Nm),Inlet Temp ()", File.ReadAllLines(csvCopy)[0]);
            setpoint = Assert.Single(fromCsv.Setpoints);
            Assert.Equal(0.25, setpoint.Time);
            AssertValue(setpoint, "Torque", 12.5, "Nm");
            AssertValue(setpoint, "Inlet Temp", 40, string.Empty);
        }

        [Fact]
        public void RecordingStreamsOpenAsUniquelyNamedSetsAndSaveOnePerFile()
        {
            var program = new SetpointTestProgram();
            ProgramProvider.Program = program;
            string recording = Path.Combine(_folder, "rec.pnrf");
            var first = new Setpoint(1.0);
            first.AddValue("Speed", 100, "RPM");
            var second = new Setpoint(2.0);
            second.AddValue("Speed", 200, "RPM");
            // Two streams go into one recording through the program: the first has a start time
            // and one setpoint, the second has no start time and two setpoints.
            Assert.True(SetpointsWriter.SaveToNSSFile(recording, "Setpoints", new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), new[] { first }));
            Assert.True(SetpointsWriter.SaveToNSSFile(recording, "ePowerSuite", null, new[] { first, second }));

            ISetpointsCollection collection = _manager.Open(recording, "Rec", false);

            Assert.True(collection.AllowMultipleCollections);
            // Each stream opens as its own set under the default name, and the second gets _1 so
            // the names stay unique. The stream names Setpoints and ePowerSuite are not kept.
            Assert.Equal(new[] { "ePowerSuite", "ePowerSuite_1" }, collection.Setpoints.Select(s => s.Name));
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), collection.Setpoints[0].StartTimeUtc);
            Assert.Equal(new[] { 1.0, 2.0 }, collection.Setpoints[1].Setpoints.Select(s => s.Time));
            AssertValue(collection.Setpoints[1].Setpoints[1], "Speed", 200, "RPM");

            // Several sets go to one file each; a file that already holds data is left alone.
            string kept = Write("out_ePowerSuite_1.csv", "kept\n");
            // Saving to out.csv writes one file per set named out_<set name>.csv.
            // out_ePowerSuite.csv gets a header and one row (two lines), and the non-empty
            // out_ePowerSuite_1.csv is skipped, yet the save still returns true.
            Assert.True(collection.SaveToFile(Path.Combine(_folder, "out.csv")));
            Assert.Equal(2, File.ReadAllLines(Path.Combine(_folder, "out_ePowerSuite.csv")).Length);
            Assert.Equal("kept\n", File.ReadAllText(kept));

            // Back into a recording through the workbench.
            string copy = Path.Combine(_folder, "copy.pnrf");
            // A .pnrf target is saved through the program's SaveData under data type Setpoints and
            // the set's own name.
            Assert.True(collection.Setpoints[1].SaveToFile(copy));
            Assert.Contains("<Speed_Units>RPM</Speed_Units>", program.Stored(copy, "Setpoints", "ePowerSuite_1"));
        }

        [Fact]
        public void EachSetIsADataSourceUnderItsCollection()
        {
            ISetpointsCollection collection = _manager.Open(Write("run.csv", "time,Speed (RPM)\n1,100\n"), "Bench1", false);
            ISetpoints set = collection.Setpoints.Single();
            // The pool key is the reference name, SetpointCollections and the set name joined by
            // dots.
            PoolEntry entry = new DataManagerClass().PoolEntries["Bench1.SetpointCollections.ePowerSuite"];

            Assert.Equal("Bench1.SetpointCollections.ePowerSuite", set.DataSourceName);
            Assert.Equal(PoolEntryType.DataSource, entry.EntryType);
            Assert.Equal("ePowerSuite", entry.DataSource.Name);

            // Closing the last set closes its collection and takes the source out of the pool.
            set.Close();
            Assert.Null(entry.DataSource);
            Assert.DoesNotContain(collection, _manager.SetpointsCollections);
        }

        [Fact]
        public void OpenNamesCollectionsUniquelyOrReplacesThem()
        {
            string fileName = Write("run.csv", "time,Speed (RPM)\n1,100\n");

            ISetpointsCollection first = _manager.Open(fileName, "Ref", false);
            ISetpointsCollection second = _manager.Open(fileName, "Ref", false);
            // A second open under a name in use gets _1 appended.
            Assert.Equal("Ref_1", second.ReferenceName);

            // With true, the collection named Ref is replaced: the first is emptied and dropped,
            // and the new one goes to the end of the list.
            ISetpointsCollection replacement = _manager.Open(fileName, "Ref", true);
            Assert.Equal("Ref", replacement.ReferenceName);
            Assert.Equal(new[] { second, replacement }, _manager.SetpointsCollections);
            Assert.Empty(first.Setpoints);
        }

        [Fact]
        public void FilesThatCannotBeReadDoNotOpen()
        {
            // A missing file, a header with no rows, a row with fewer cells than the header, and
            // unclosed xml all return null and leave no collection behind.
            Assert.Null(_manager.Open(Path.Combine(_folder, "missing.csv"), "A", false));
            Assert.Null(_manager.Open(Write("header.csv", "time,Speed (RPM)\n"), "B", false));
            Assert.Null(_manager.Open(Write("short.csv", "time,Speed (RPM)\n1,100\n2\n"), "C", false));
            Assert.Null(_manager.Open(Write("bad.xml", "<LogFile><Log>"), "D", false));
            // Recordings are read through the program, which is not there.
            Assert.Null(_manager.Open(Write("rec.pnrf", "x"), "E", false));
            Assert.Empty(_manager.SetpointsCollections);

            var setpoint = new Setpoint(1);
            setpoint.AddValue("Speed", 1, "RPM");
            // With no program installed, saving into a recording returns false.
            Assert.False(SetpointsWriter.SaveToNSSFile(Path.Combine(_folder, "out.pnrf"), "Run", null, new[] { setpoint }));
        }

        [Fact]
        public void SavingWhereTheFileCannotBeWrittenReportsFailure()
        {
            ProgramProvider.Program = new SetpointTestProgram();
            ISetpoints set = _manager.Open(Write("run.xml", Xml), "Bench", false).Setpoints.Single();
            string notAFolder = Write("not_a_folder", "x");

            // A path under a regular file cannot be created; both the xml save and the recording
            // save through the program report false instead of throwing.
            Assert.False(set.SaveToFile(Path.Combine(notAFolder, "copy.xml")));
            Assert.False(set.SaveToFile(Path.Combine(notAFolder, "copy.pnrf")));
        }

        [Fact]
        public void AMalformedSetpointsStreamOfARecordingIsSkipped()
        {
            var program = new SetpointTestProgram();
            ProgramProvider.Program = program;
            string recording = Path.Combine(_folder, "rec.pnrf");
            // A stream that is not complete xml is stored beside a good one. Open keeps the
            // readable set and drops the broken one rather than failing as a whole.
            program.SaveData(recording, "Setpoints", "Broken", new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<LogFile><Log>")));
            var setpoint = new Setpoint(1.0);
            setpoint.AddValue("Speed", 100, "RPM");
            Assert.True(SetpointsWriter.SaveToNSSFile(recording, "Run", null, new[] { setpoint }));

            ISetpointsCollection collection = _manager.Open(recording, "Rec", false);

            Assert.Equal(new[] { "Run" }, collection.Setpoints.Select(s => s.Name));
        }
    }
}
