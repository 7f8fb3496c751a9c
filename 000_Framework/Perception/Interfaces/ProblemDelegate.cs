namespace Perception.Interfaces
{
    public delegate void ProblemDelegate(IProblemProvider provider, IProblem problem);
}
