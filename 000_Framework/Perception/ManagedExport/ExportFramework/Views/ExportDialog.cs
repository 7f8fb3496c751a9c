using System.Collections.Generic;
using System.Windows.Forms;
using Perception.ManagedExport.ExportFramework.Interfaces;
using Perception.ManagedExport.ExportFramework.ViewModel;
using RecordingInterface;
using TimeDisplayLib;

namespace Perception.ManagedExport.ExportFramework.Views
{
    /// <summary>
    /// Exports the traces of a display to a file. No export format is installed here, so the export reports that
    /// its format is not available.
    /// </summary>
    public class ExportDialog : Perception.Dialogs.SimpleDialog
    {
        private readonly ExportViewModel _model = new ExportViewModel();
        private IExportSerializationCallback _serialization;

        public ExportDialog() : base("Export", string.Empty, true)
        {
        }

        public ITimeDisplay Display { get; private set; }

        public void Setup(ITimeDisplay display, IExportSerializationCallback serialization, object options, string description)
        {
            Display = display;
            _serialization = serialization;
            _model.Description = description;
            _model.DisplayName = display == null ? null : display.Name;
            if (serialization != null)
                _model.FromSettings(serialization.LoadSettings());
            Message = string.Format("Export {0} as {1}", _model.DisplayName, _model.FormatName);
        }

        public void SaveSettings()
        {
            if (_serialization != null)
                _serialization.SaveSettings(_model.ToSettings());
        }

        /// <summary>Exports the recording; false with the reason when the format is not installed.</summary>
        public bool DoExport(IRecording recording, Dictionary<string, string> placeHolders, IWin32Window owner, out string resultMessage)
        {
            resultMessage = string.Format("The export format {0} is not installed.", _model.FormatName);
            return false;
        }
    }
}
