/*
 * Tests the streaming file writers SetpointCSVFileWriter and SetpointXMLFileWriter: setpoints
 * handed over in batches are appended to a file, which is then opened through the manager to check
 * what was written. A writer handles a batch on a background task, so each test waits for that
 * task after every batch before going on or reading the file. Each test has its own temporary
 * folder, and the opened collection is closed in finally so the shared manager is left without it.
 */
using System;
using System.IO;
using System.Linq;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Xunit;

namespace Perception.Tests.SetpointData
{
    public class SetpointFileWriterTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "SetpointFileWriterTests_" + Guid.NewGuid().ToString("N"));

        public SetpointFileWriterTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static Setpoint Setpoint(double time, params object[] values)
        {
            var setpoint = new Setpoint(time);
            for (int i = 0; i < values.Length; i += 3)
                setpoint.AddValue((string)values[i], Convert.ToDouble(values[i + 1]), (string)values[i + 2]);
            return setpoint;
        }

        /// <summary>
        /// The writer starts a task for a batch when none runs; the file is read only once that task has ended, so
        /// the test never holds the file while the writer appends.
        /// </summary>
        private static void WaitForWritingTask(ISetpointProcessor writer)
        {
            // The private _updateTask field is read by reflection; when it is null no task was
            // started and there is nothing to wait for.
            var task = (System.Threading.Tasks.Task)typeof(SetpointFileWriter).GetField("_updateTask", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(writer);
            task?.Wait();
        }

        [Fact]
        public void CsvWriterStreamsBatchesUnderTheFirstSetpointsColumns()
        {
            string fileName = Path.Combine(_folder, "stream.csv");
            ISetpointProcessor writer = new SetpointCSVFileWriter(fileName, "Run", null);

            writer.AddSetpoints(new[] { Setpoint(0.5, "Torque", 1, "Nm", "Speed", 100, "RPM") });
            WaitForWritingTask(writer);
            writer.AddSetpoint(Setpoint(1.5, "Speed", 200, "RPM", "Power", 5, "kW"));
            WaitForWritingTask(writer);

            // The first batch fixes the columns. The second setpoint has no Torque, so NaN is
            // written there, and its Power value has no column and is left out.
            Assert.Equal(new[] { "IDS_SETPOINT_TRIGGERTIME,Torque (Nm),Speed (RPM)", "0.5,1,100", "1.5,NaN,200" }, File.ReadAllLines(fileName));
            ISetpointsCollection collection = SetpointsCollectionManager.Instance.Open(fileName, "Stream", false);
            try
            {
                Assert.Equal(new[] { 0.5, 1.5 }, collection.Setpoints.Single().Setpoints.Select(s => s.Time));
                Assert.True(double.IsNaN(collection.Setpoints.Single().Setpoints[1]["Torque"].Value));
            }
            finally
            {
                collection.Close();
            }
        }

        [Fact]
        public void XmlWriterAppendsEachBatchToTheFile()
        {
            // The sub folder does not exist beforehand; the file can be opened afterwards, so the
            // writer creates it.
            string fileName = Path.Combine(_folder, "sub", "stream.xml");
            // The spreadsheet refresh is asked for; without the spreadsheet program only the file is written.
            ISetpointProcessor writer = new SetpointXMLFileWriter(fileName, "Run", new DateTime(2026, 5, 6, 7, 8, 9, DateTimeKind.Utc));
            writer.AddSetpoint(Setpoint(1, "Speed", 100, "RPM"));
            WaitForWritingTask(writer);
            writer.AddSetpoints(new[] { Setpoint(2, "Speed", 200, "RPM"), Setpoint(3, "Speed", 300, "RPM") });
            WaitForWritingTask(writer);

            ISetpointsCollection collection = SetpointsCollectionManager.Instance.Open(fileName, "XmlStream", false);
            try
            {
                ISetpoints set = collection.Setpoints.Single();
                Assert.Equal("Run", set.Name);
                Assert.Equal(new DateTime(2026, 5, 6, 7, 8, 9, DateTimeKind.Utc), set.StartTimeUtc);
                Assert.Equal(new[] { 100.0, 200.0, 300.0 }, set.Setpoints.Select(s => s["Speed"].Value));
            }
            finally
            {
                collection.Close();
            }
        }
    }
}
