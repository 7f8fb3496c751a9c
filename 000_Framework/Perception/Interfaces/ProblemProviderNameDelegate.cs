namespace Perception.Interfaces
{
    public delegate void ProblemProviderNameDelegate(IProblemProvider provider, string newName);
}
