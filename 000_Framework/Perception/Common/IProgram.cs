using Perception.Interfaces;

namespace Perception.Common
{
    /// <summary>
    /// The running program as its parts see it.
    /// </summary>
    public interface IProgram
    {
        IWorkbench Workbench { get; }
    }
}
