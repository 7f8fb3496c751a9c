/*
 * Gives a sheet the program it receives in Initialize. The user mode is the one the test chooses.
 * The application mode is the default, and the component and sheet managers are their shared
 * instances. Every other member answers null, false or nothing.
 */
using Perception.Common;
using Perception.Interfaces;

namespace Perception.Tests.Sheets
{
    /// <summary>The program as a sheet sees it in Initialize: its user mode.</summary>
    internal class TestProgram : IProgram
    {
        public TestProgram(UserMode userMode)
        {
            // The setter is private, so the user mode stays fixed for the object's lifetime.
            UserMode = userMode;
        }

        public IWorkbench Workbench { get { return null; } }
        public UserMode UserMode { get; private set; }
        public ApplicationMode ApplicationMode { get { return ApplicationMode.Default; } }
        public RecordingInterface.IExperiment Experiment { get { return null; } }
        public IComponentManager ComponentManager { get { return Perception.ComponentManager.Instance; } }
        public ISheetManager SheetManager { get { return Perception.SheetManager.Instance; } }
        /// <summary>
        /// Registered reset callbacks are accepted and dropped, so none is ever called.
        /// </summary>
        public void RegisterResetCallback(IResetCallback resetCallback) { }
        public bool DefinerMode { get { return false; } }
        public IRestrictionsManager RestrictionsManager { get { return null; } }
        public IRPC_CallbackManager RPC_CallbackManager { get { return null; } }
        public IPerceptionObjectManager ExternalObjectManager { get; set; }
    }
}
