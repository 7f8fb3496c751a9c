// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): a node of the problem tree that holds child providers.
using System.Collections.Generic;

namespace Perception.Interfaces
{
    /// <summary>A problem provider that holds child providers and passes their problems up.</summary>
    public interface IProblemProviderOwner
    {
        void FireProblemAdded(IProblemProvider provider, IProblem problem);
        void FireProblemRemoved(IProblemProvider provider, IProblem problem);
        void FireAggregateProblemAdded(IProblemProvider provider, IProblem problem);
        void FireAggregateProblemRemoved(IProblemProvider provider, IProblem problem);
        void GetChildProblemProviders(List<IProblemProvider> providers);
        IProblemProviderOwner GetProblemProviderParent();
        void AddChildProblemProvider(IProblemProvider provider);
        void RemoveChildProblemProvider(IProblemProvider provider);
    }
}
