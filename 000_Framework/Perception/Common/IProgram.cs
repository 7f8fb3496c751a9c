using System;
using System.Globalization;
using Perception.Interfaces;

namespace Perception.Common
{
    /// <summary>The running program as the libraries see it: its managers, workbench, modes and settings.</summary>
    public interface IProgram
    {
        ApplicationMode ApplicationMode { get; }
        UserMode UserMode { get; set; }
        bool DefinerMode { get; }
        IWorkbench Workbench { get; }
        ISheetManager SheetManager { get; }
        IComponentManager ComponentManager { get; }
        ISettings ApplicationSettings { get; }
        CultureInfo UICulture { get; }
        IPerceptionObjectManager ExternalObjectManager { get; }
        void RegisterResetCallback(IResetCallback resetCallback);
        bool UnregisterResetCallback(IResetCallback resetCallback);
        T GetManager<T>(ManagerInterfaceType eManager);

        event UserModeChangeDelegate UserModeChanged;
        event EventHandler DefinerModeChanged;
    }
}
