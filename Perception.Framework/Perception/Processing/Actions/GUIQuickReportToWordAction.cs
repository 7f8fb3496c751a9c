using System.Windows.Forms;
using Perception.Common;

namespace Perception.Processing.Actions
{
    /// <summary>Writes a quick report into Microsoft Word; Word is not reachable here, which the dialog says.</summary>
    public class GUIQuickReportToWordAction
    {
        private static readonly GUIQuickReportToWordAction s_instance = new GUIQuickReportToWordAction();

        public static GUIQuickReportToWordAction Instance { get { return s_instance; } }

        public DialogResult ExecuteDialog(IWin32Window owner)
        {
            return PerceptionMessageBox.Show(owner, "Microsoft Word is not available.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
