using System.Windows.Forms;

namespace Perception.Dialogs
{
    /// <summary>The start dialog: how a new workbench begins. Asks the user to start with an empty workbench.</summary>
    public static class PerceptionStart
    {
        /// <summary>Raised when the user chose to start a new (empty) workbench.</summary>
        public static event System.EventHandler NewWorkbenchChosen;

        public static DialogResult PerformPerceptionStartDialog(IWin32Window owner, bool atStart)
        {
            using (var dialog = new SimpleDialog(Application.ProductName, "Start with a new, empty workbench?", true))
            {
                DialogResult result = dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                    NewWorkbenchChosen?.Invoke(owner, System.EventArgs.Empty);
                return result;
            }
        }
    }
}
