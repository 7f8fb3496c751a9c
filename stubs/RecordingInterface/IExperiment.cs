// Stand-in for the engine's RecordingInterface.IExperiment (COM type library RecordingInterface): a recording
// that holds a workbench in its NSS storages.
namespace RecordingInterface
{
    public interface IExperiment
    {
        bool CanSave { get; }
        void GetStorages(out object root, out object system);
    }
}
