using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>Looks for a software update; no update source is configured here, which a manual run says.</summary>
    public static class UpdateHelper
    {
        public static bool Update(RunType runType, IWin32Window owner)
        {
            if (runType == RunType.Manual)
                PerceptionMessageBox.Show(owner, "No update source is configured.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }
    }
}
