using System;
using System.IO;
using System.Linq;
using System.Xml;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Xunit;

namespace Perception.Tests.Part027
{
    public class SetpointFileWriterTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "Part027_" + Guid.NewGuid().ToString("N"));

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

        private static string[] Lines(string fileName)
        {
            // Read with the file shared for writing, so the writer's task is never kept from writing a batch.
            try
            {
                if (!File.Exists(fileName))
                    return new string[0];
                using (var reader = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return reader.ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (IOException)
            {
                // The writer's task has the file open: read again on the next try.
                return new string[0];
            }
        }

        /// <summary>
        /// A batch added while the writer's task is still finishing its last drain waits for the next batch (the
        /// writer starts a task only when none runs): the next batch goes in once the running task has ended.
        /// </summary>
        private static void WaitForWritingTask(ISetpointProcessor writer)
        {
            var task = (System.Threading.Tasks.Task)typeof(SetpointFileWriter).GetField("_updateTask", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(writer);
            task?.Wait();
        }

        [Fact]
        public void CsvWriterStreamsBatchesUnderTheFirstSetpointsColumns()
        {
            string fileName = Path.Combine(_folder, "stream.csv");
            ISetpointProcessor writer = new SetpointCSVFileWriter(fileName, "Run", null);

            writer.AddSetpoints(new[] { Setpoint(0.5, "Torque", 1, "Nm", "Speed", 100, "RPM") });
            SetpointTestProgram.WaitFor(() => Lines(fileName).Length == 2);
            WaitForWritingTask(writer);
            writer.AddSetpoint(Setpoint(1.5, "Speed", 200, "RPM", "Power", 5, "kW"));
            SetpointTestProgram.WaitFor(() => Lines(fileName).Length == 3);
            WaitForWritingTask(writer);

            Assert.Equal(new[] { "IDS_SETPOINT_TRIGGERTIME,Torque (Nm),Speed (RPM)", "0.5,1,100", "1.5,NaN,200" }, Lines(fileName));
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
            string fileName = Path.Combine(_folder, "sub", "stream.xml");
            // The spreadsheet refresh is asked for; without the spreadsheet program only the file is written.
            ISetpointProcessor writer = new SetpointXMLFileWriter(fileName, "Run", new DateTime(2026, 5, 6, 7, 8, 9, DateTimeKind.Utc));
            Func<int> entries = () =>
            {
                try
                {
                    var document = new XmlDocument();
                    using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        document.Load(stream);
                    return document.GetElementsByTagName("Date_and_Time").Count;
                }
                catch (Exception)
                {
                    return 0;
                }
            };

            writer.AddSetpoint(Setpoint(1, "Speed", 100, "RPM"));
            SetpointTestProgram.WaitFor(() => entries() == 1);
            WaitForWritingTask(writer);
            writer.AddSetpoints(new[] { Setpoint(2, "Speed", 200, "RPM"), Setpoint(3, "Speed", 300, "RPM") });
            SetpointTestProgram.WaitFor(() => entries() == 3);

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
