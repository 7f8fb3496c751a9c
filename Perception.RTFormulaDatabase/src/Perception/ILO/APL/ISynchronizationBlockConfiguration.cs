using System.Collections.Generic;
using Perception.RTFormulaDatabase.Synchronizer;

namespace Perception.ILO.APL
{
    /// <summary>The inputs a synchronization block is configured with.</summary>
    public interface ISynchronizationBlockConfiguration
    {
        IEnumerable<Variable> Variables { get; }
    }
}
