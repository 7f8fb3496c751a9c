/*
 * Shows an open-file dialog for recording files and opens the chosen file under the name Active.
 * This method never shows the form itself, only the file dialog it creates.
 */
using System.Windows.Forms;
using Perception.Common;

namespace Perception.Dialogs
{
    /// <summary>Asks for a recording file and opens it as the active recording.</summary>
    public class LoadRecording : Form
    {
        public string FileName { get; private set; }

        public DialogResult ShowDialog(IWin32Window owner, IProgram program)
        {
            using (var dialog = new OpenFileDialog { Filter = "Recordings (*.pNRF)|*.pNRF|All files (*.*)|*.*" })
            {
                DialogResult result = dialog.ShowDialog(owner);
                // Cancel, or any result other than OK, leaves FileName unchanged and opens
                // nothing.
                if (result != DialogResult.OK)
                    return result;
                FileName = dialog.FileName;
                RecordingSupport.Manager.OpenRecordings.OpenRecording(FileName, "Active");
                return result;
            }
        }
    }
}
