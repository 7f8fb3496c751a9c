// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the event raised when a problem provider is renamed.
namespace Perception.Interfaces
{
    public delegate void ProblemProviderNameDelegate(IProblemProvider provider, string newName);
}
