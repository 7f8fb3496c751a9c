/*
 * Runs a disk performance test on the storage device holding the recording manager's remote
 * storage location, shows the measured write speed, and returns it once the dialog closes.
 */
using System.Windows.Forms;
using Perception.Controls.Disk_Performance;
using Perception.ILO.Engine;

namespace Perception.Controls
{
    /// <summary>Measures the recording location's disk speed and shows it.</summary>
    public class SystemPerformanceTestHelper
    {
        public double PerformTests(IWin32Window owner)
        {
            string location = RecordingManagerFactory.Create().RemoteStorageLocation;
            StorageDevice device = StorageDeviceProvider.Instance.GetStorageDevice(location);
            // The test has to run before Performance is read; the message shows one decimal, e.g.
            // 123.46 as "123.5 MB/s".
            device.DoPerformanceTest(location);
            using (var dialog = new Perception.Dialogs.SimpleDialog("Performance tests", string.Format("Disk write speed of {0}: {1:F1} MB/s", location, device.Performance)))
                dialog.ShowDialog(owner);
            return device.Performance;
        }
    }
}
