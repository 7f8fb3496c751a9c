using System;
using System.Windows.Forms;
using System.Windows.Input;
using Perception.Controls.Engine.Properties;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.Commands
{
    /// <summary>
    /// Lets the user choose the folder recordings are stored in, starting at the current one, and
    /// writes the choice to the recording setup. Runs only while the acquisition is idle.
    /// </summary>
    public class SelectFolderCommand : ICommand
    {
        private readonly IAcquisitionSystem _acquisitionSystem;
        private readonly IAcquisitionRecordingSetup _recordingSetup;

        public SelectFolderCommand(IAcquisitionSystem acquisitionSystem, IAcquisitionRecordingSetup recordingSetup)
        {
            _acquisitionSystem = acquisitionSystem;
            _recordingSetup = recordingSetup;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _recordingSetup != null &&
                   (_acquisitionSystem == null || _acquisitionSystem.AcquisitionState == CtrlAcquisitionState.Idle);
        }

        public void Execute(object parameter)
        {
            if (!CanExecute(parameter))
                return;
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = Resources.IDS_SELECTFOLDER_CAPTION;
                dialog.SelectedPath = _recordingSetup.Folder ?? string.Empty;
                if (dialog.ShowDialog(Form.ActiveForm) == DialogResult.OK)
                    _recordingSetup.Folder = dialog.SelectedPath;
            }
        }
    }
}
