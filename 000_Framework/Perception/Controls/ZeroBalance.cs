using System.Windows.Forms;
using Perception.Common;

namespace Perception.Controls
{
    /// <summary>Zero balance of the bridge channels; without connected mainframes there is nothing to balance.</summary>
    public static class ZeroBalance
    {
        public static bool DoZeroBalance(IWin32Window owner)
        {
            return Balance(owner);
        }

        public static bool UndoZeroBalance(IWin32Window owner)
        {
            return Balance(owner);
        }

        private static bool Balance(IWin32Window owner)
        {
            if (ILO.Engine.CtrlAcquisitionSystemFactory.Create().MainFrames.Count > 0)
                return true;
            PerceptionMessageBox.Show(owner, "No mainframe is connected.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }
    }
}
