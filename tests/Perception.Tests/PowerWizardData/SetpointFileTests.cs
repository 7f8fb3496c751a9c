/*
 * Checks that a setpoint added while the hardware is in preview gets written to a CSV file in the
 * configured setpoint folder. The test points the setpoint manager at a fresh temp folder and
 * builds a hardware manager with demo channels, then adds one setpoint to the writer. It waits for
 * the writer's background task before reading the file. The folder setting is restored and the
 * folder deleted afterwards.
 */
using System;
using System.IO;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.PowerWizardChannels;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    public class SetpointFileTests
    {
        [Fact]
        public void SetpointsTakenDuringPreviewAreWrittenToACsvFileInTheSetpointFolder()
        {
            // A GUID in the name keeps separate runs from sharing a folder.
            string folder = Path.Combine(Path.GetTempPath(), "Setpoints" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string previousFolder = SetpointManager.Instance.SetpointsFileFolder;
            try
            {
                // Written files go to the temp folder, and the old folder is put back in finally.
                SetpointManager.Instance.SetpointsFileFolder = folder;
                IPWHardwareManager hardware = new PowerWizardHardwareManager();
                hardware.RegisterChannelProvider(new DemoPowerWizardChannelProvider());
                // The state is set to preview before the writer is made, which is the case this
                // test covers.
                hardware.AcquisitionState = PWAcquisitionState.Preview;

                var writer = new Perception.PowerWizard.Data.SetpointFileWriter(PWSetpointManagerOutputFileType.CSV, null, hardware, DateTime.UtcNow);
                var setpoint = new Setpoint(1.5);
                setpoint.AddValue("Motor.P", 1234.5, "W");
                ((ISetpointProcessor)writer).AddSetpoint(setpoint);
                string fileName = writer.FileName;
                // The setpoint data writer writes on a task of its own: the file is read once that task has ended, so the
                // test never holds the file while the writer appends.
                const System.Reflection.BindingFlags Field = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                // Both of these fields are private, so reflection is the only way to reach the
                // background task.
                object dataWriter = typeof(Perception.PowerWizard.Data.SetpointFileWriter).GetField("_setpointFileWriter", Field).GetValue(writer);
                ((System.Threading.Tasks.Task)typeof(Perception.SetpointData.SetpointFileWriter).GetField("_updateTask", Field).GetValue(dataWriter))?.Wait();
                // The file is read before the writer is disposed.
                string text = File.ReadAllText(fileName);
                ((IDisposable)writer).Dispose();

                // The file sits directly in the configured folder and has the .csv extension.
                Assert.Equal(folder, Path.GetDirectoryName(fileName));
                Assert.EndsWith(".csv", fileName);
                Assert.Contains("Motor.P", text);
                Assert.Contains("1234.5", text);
            }
            finally
            {
                SetpointManager.Instance.SetpointsFileFolder = previousFolder;
                Directory.Delete(folder, true);
            }
        }
    }
}
