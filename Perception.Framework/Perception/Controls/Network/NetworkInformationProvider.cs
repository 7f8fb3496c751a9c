/*
 * Lists every network interface of this computer, one line each with its name and operational
 * status, and shows that text in a modal dialog owned by the given window; one shared instance
 * serves all callers.
 */
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Forms;

namespace Perception.Controls.Network
{
    /// <summary>Shows the network connections of this computer.</summary>
    public class NetworkInformationProvider
    {
        private static readonly NetworkInformationProvider s_instance = new NetworkInformationProvider();

        public static NetworkInformationProvider Instance { get { return s_instance; } }

        public string Describe()
        {
            var text = new StringBuilder();
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                text.AppendLine(adapter.Name + ": " + adapter.OperationalStatus);
            return text.ToString();
        }

        public void ShowOrActivateDetails(IWin32Window owner)
        {
            // The text is read once when the dialog opens, so it does not refresh while shown; the
            // dialog is disposed on closing.
            using (var dialog = new Perception.Dialogs.SimpleDialog("Network connections", Describe()))
                dialog.ShowDialog(owner);
        }
    }
}
