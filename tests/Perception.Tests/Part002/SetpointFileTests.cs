using System;
using System.IO;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.PowerWizardChannels;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Xunit;

namespace Perception.Tests.Part002
{
    public class SetpointFileTests
    {
        [Fact]
        public void SetpointsTakenDuringPreviewAreWrittenToACsvFileInTheSetpointFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "Part002Setpoints" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string previousFolder = SetpointManager.Instance.SetpointsFileFolder;
            try
            {
                SetpointManager.Instance.SetpointsFileFolder = folder;
                IPWHardwareManager hardware = new PowerWizardHardwareManager();
                hardware.RegisterChannelProvider(new DemoPowerWizardChannelProvider());
                hardware.AcquisitionState = PWAcquisitionState.Preview;

                var writer = new Perception.PowerWizard.Data.SetpointFileWriter(PWSetpointManagerOutputFileType.CSV, null, hardware, DateTime.UtcNow);
                var setpoint = new Setpoint(1.5);
                setpoint.AddValue("Motor.P", 1234.5, "W");
                ((ISetpointProcessor)writer).AddSetpoint(setpoint);
                string fileName = writer.FileName;
                // The setpoint data writer writes on a task of its own: the header first, the values after it.
                string text = string.Empty;
                for (int i = 0; i < 200 && !text.Contains("1234.5"); i++)
                {
                    System.Threading.Thread.Sleep(50);
                    try
                    {
                        using (var reader = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                        {
                            text = reader.ReadToEnd();
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
                ((IDisposable)writer).Dispose();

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
