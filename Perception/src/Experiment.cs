using System.IO;
using System.Windows.Forms;
using Perception.Common;
using Perception.Interfaces;
using RecordingInterface;

namespace Perception
{
    /// <summary>
    /// The experiment: a recording opened as the active recording together with the workbench stored in it.
    /// Loading one opens the recording and rebuilds the workbench from it.
    /// </summary>
    internal class Experiment : IExperiment
    {
        private static readonly Experiment s_instance = new Experiment();

        public static Experiment Instance
        {
            get { return s_instance; }
        }

        /// <summary>The experiment's file, empty before one is loaded.</summary>
        public string FileName { get; private set; } = string.Empty;

        /// <summary>The experiment's recording while it is open.</summary>
        private IExperiment Recording
        {
            get { return RecordingSupport.Manager.OpenRecordings.GetItemByPath(FileName)?.RecordingInterface as IExperiment; }
        }

        public bool CanSave
        {
            get { return Recording?.CanSave ?? false; }
        }

        /// <summary>The root storage and its "System" storage of the experiment's recording.</summary>
        public void GetStorages(out object root, out object system)
        {
            root = null;
            system = null;
            Recording?.GetStorages(out root, out system);
        }

        void IExperiment.Load(string fileName, bool asActive, bool loadWorkbench, bool silent)
        {
            Load(fileName);
        }

        /// <summary>Asks for an experiment file and loads it.</summary>
        public LoadExperimentResult Load(IWin32Window owner)
        {
            using (var dialog = new OpenFileDialog { Filter = "Experiments (*.pNRF)|*.pNRF|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return LoadExperimentResult.Cancelled;
                return Load(dialog.FileName);
            }
        }

        /// <summary>Opens the file as the active recording and rebuilds the workbench stored in it.</summary>
        public LoadExperimentResult Load(string fileName)
        {
            if (!File.Exists(fileName))
                return LoadExperimentResult.Error | LoadExperimentResult.Failed;
            BusyReason reason;
            if (Misc.IsPerceptionBusy(out reason))
                return LoadExperimentResult.Error | LoadExperimentResult.MeasureBusy;
            if (StartManager.Instance.IsBlocked)
                return LoadExperimentResult.Error | LoadExperimentResult.SavingData;

            FileName = fileName;
            RecordingSupport.Manager.OpenRecordings.OpenRecording(fileName, "Active");
            try
            {
                GlobalManager.Instance.InternalWorkbench.LoadLayout(fileName);
            }
            catch (InvalidDataException)
            {
                // A recording without a workbench is opened as it is.
            }
            GlobalManager.Instance.ExperimentLoaded();
            return LoadExperimentResult.Success;
        }
    }
}
