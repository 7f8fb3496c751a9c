// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the event raised for an added or removed problem.
namespace Perception.Interfaces
{
    public delegate void ProblemDelegate(IProblemProvider provider, IProblem problem);
}
