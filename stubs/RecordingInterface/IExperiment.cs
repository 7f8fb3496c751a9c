// Stand-in for the engine's RecordingInterface.IExperiment (COM type library RecordingInterface): a recording
// that holds a workbench in its NSS storages.
namespace RecordingInterface
{
    public interface IExperiment
    {
        bool CanSave { get; }
        void GetStorages(out object root, out object system);

        /// <summary>Loads an experiment file (a recording with its workbench).</summary>
        void Load(string fileName, bool asActive, bool loadWorkbench, bool silent);
    }
}
