/*
 * Shows, through one shared instance, the disk speed that a newly created acquisition system
 * reports, in a modal dialog that is disposed on closing; a speed of 123.456 reads 123.5 MB/s.
 */
using System.Windows.Forms;
using Perception.ILO.Engine;

namespace Perception.Controls
{
    /// <summary>Shows the continuous writing rate details of the acquisition.</summary>
    public class ContinuousStorageInformationProvider
    {
        private static readonly ContinuousStorageInformationProvider s_instance = new ContinuousStorageInformationProvider();

        public static ContinuousStorageInformationProvider Instance { get { return s_instance; } }

        public void ShowOrActivateDetails(IWin32Window owner)
        {
            double speed = CtrlAcquisitionSystemFactory.Create().PCDiskSpeed;
            using (var dialog = new Perception.Dialogs.SimpleDialog("Continuous writing rate", string.Format("Disk speed: {0:F1} MB/s", speed)))
                dialog.ShowDialog(owner);
        }
    }
}
