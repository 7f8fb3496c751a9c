/*
 * Acts as one node in a problem-provider tree for measurement uncertainty. It holds a problem
 * container and a list of child providers, and its constructor registers it as a child of the
 * acquisition system returned by CtrlAcquisitionSystemFactory.Create. Problem queries read from
 * the container and return null or zero when there is none. Plain problem add and remove
 * notifications go only to this object's subscribers. Aggregate notifications are raised here
 * first and then forwarded to the parent owner, so they climb the tree one level at a time.
 */
using System;

using System.Collections.Generic;


namespace Perception.PowerWizard.Data.MeasurementMethods;

using Perception.ILO.Engine;
using Perception.Interfaces;

class MeasurementUncertaintyProblemProvider :
    IProblemProvider,
    IProblemProviderOwner
{

    ProblemContainer m_ProblemContainer;

    List<IProblemProvider> m_lstLocalProviders = new List<IProblemProvider>();

    internal MeasurementUncertaintyProblemProvider()
    {
        // The container is given this provider and its fixed name, "Measurement Uncertainty".
        m_ProblemContainer = new ProblemContainer(this, this.Name);

        CtrlAcquisitionSystem FSC = CtrlAcquisitionSystemFactory.Create();
        FSC.AddChildProblemProvider(this);
    }

    public event ProblemDelegate ProblemAdded;
    public event ProblemDelegate ProblemRemoved;
    public event ProblemDelegate AggregateProblemAdded;
    public event ProblemDelegate AggregateProblemRemoved;
    public event ProblemProviderNameDelegate ProviderNameChanged;


    public string Name { get { return "Measurement Uncertainty"; } }

    public ProblemProviderType ProviderType { get { return ProblemProviderType.MeasurementUncertainty; } }

    /// <summary>
    /// The parent is not stored; it is fetched through the factory again on every access.
    /// </summary>
    IProblemProvider IProblemProvider.Parent
    {
        get { return CtrlAcquisitionSystemFactory.Create(); }
    }

    public IProblem Problem(int Index)
    {
        if (m_ProblemContainer != null)
            return m_ProblemContainer.GetProblem(Index);
        else
            return null;
    }

    public IProblem AggregateProblem(int Index)
    {
        if (m_ProblemContainer != null)
            return m_ProblemContainer.GetAggregateProblem(Index);
        else
            return null;
    }

    /// <summary>
    /// Reports zero rather than failing when there is no container.
    /// </summary>
    public int ProblemCount
    {
        get
        {
            if (m_ProblemContainer != null)
                return m_ProblemContainer.ProblemCount;
            else
                return 0;
        }
    }

    public int AggregateProblemCount
    {
        get
        {
            if (m_ProblemContainer != null)
                return m_ProblemContainer.AggregateProblemCount;
            else
                return 0;
        }
    }

    public IProblemProviderOwner GetProblemProviderParent()
    {
        return CtrlAcquisitionSystemFactory.Create();
    }

    /// <summary>
    /// Appends to the caller's list without clearing it, so a caller can gather children from
    /// several providers into one list.
    /// </summary>
    public void GetChildProblemProviders(List<IProblemProvider> providers)
    {
        providers.AddRange(m_lstLocalProviders);
    }

    /// <summary>
    /// Unlike the aggregate methods below, this is not forwarded to the parent.
    /// </summary>
    public void FireProblemAdded(IProblemProvider provider, IProblem problem)
    {
        // Fire our own eventchain
        if (this.ProblemAdded != null)
            this.ProblemAdded(provider, problem);
    }

    public void FireProblemRemoved(IProblemProvider provider, IProblem problem)
    {
        if (this.ProblemRemoved != null)
            this.ProblemRemoved(provider, problem);
    }

    public void FireAggregateProblemAdded(IProblemProvider provider, IProblem problem)
    {
        // Fire our own event chain
        if (this.AggregateProblemAdded != null)
            this.AggregateProblemAdded(provider, problem);

        // Pass the buck
        IProblemProviderOwner owner = GetProblemProviderParent();

        // Local handlers run before the owner is told, so an aggregate change reaches this node's
        // subscribers first and then each ancestor in turn.
        if (owner != null)
            owner.FireAggregateProblemAdded(provider, problem);

    }

    public void FireAggregateProblemRemoved(IProblemProvider provider, IProblem problem)
    {
        // Fire our own event chain
        if (this.AggregateProblemRemoved != null)
            this.AggregateProblemRemoved(provider, problem);

        // Pass the buck
        IProblemProviderOwner owner = GetProblemProviderParent();

        // Pass the buck
        if (owner != null)
            owner.FireAggregateProblemRemoved(provider, problem);

    }

    /// <summary>
    /// Membership is checked with List.Contains, so adding the same provider twice leaves a single
    /// entry.
    /// </summary>
    public void AddChildProblemProvider(IProblemProvider provider)
    {
        // Don't add it if it is is already there
        if (m_lstLocalProviders.Contains(provider))
            return;

        // Add it to our list
        m_lstLocalProviders.Add(provider);
    }

    /// <summary>
    /// Removing a provider that is not in the list leaves the list unchanged.
    /// </summary>
    public void RemoveChildProblemProvider(IProblemProvider provider)
    {
        // Remove it from our list of children
        m_lstLocalProviders.Remove(provider);
    }

    void ProblemProviderNameChanged(string newName)
    {
        if (this.ProviderNameChanged != null)
            this.ProviderNameChanged(this, newName);
    }
}
