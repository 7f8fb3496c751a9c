using Perception.Interfaces;

namespace Perception.Common
{
    /// <summary>
    /// The running program as its parts see it.
    /// </summary>
    public interface IProgram
    {
        IWorkbench Workbench { get; }

        /// <summary>The mode the program was started in.</summary>
        ApplicationMode ApplicationMode { get; }

        /// <summary>The experiment: the active recording with the workbench stored in it.</summary>
        RecordingInterface.IExperiment Experiment { get; }
        IComponentManager ComponentManager { get; }
    }
}
