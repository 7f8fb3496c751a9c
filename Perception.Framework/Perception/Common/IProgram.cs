using Perception.Interfaces;

namespace Perception.Common
{
    /// <summary>
    /// The running program as its parts see it.
    /// </summary>
    public interface IProgram
    {
        IWorkbench Workbench { get; }
        IComponentManager ComponentManager { get; }
        ISheetManager SheetManager { get; }

        /// <summary>Calls the object before and after each reset of the workbench.</summary>
        void RegisterResetCallback(IResetCallback resetCallback);

        /// <summary>The user mode (a client of a remote system, or on board).</summary>
        UserMode UserMode { get; }

        /// <summary>The mode the program was started in.</summary>
        ApplicationMode ApplicationMode { get; }

        /// <summary>The experiment: the active recording with the workbench stored in it.</summary>
        RecordingInterface.IExperiment Experiment { get; }

        /// <summary>Whether the program runs in the definer mode (restrictions are edited, not applied).</summary>
        bool DefinerMode { get; }

        IRestrictionsManager RestrictionsManager { get; }

        /// <summary>Where automation (remote procedure call) handlers register.</summary>
        IRPC_CallbackManager RPC_CallbackManager { get; }

        /// <summary>The object manager an application (e.g. eDrive) hands outside programs, or null.</summary>
        IPerceptionObjectManager ExternalObjectManager { get; set; }
    }
}
