using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// A source of cycles (start/end times) that measurement points average over.
    /// </summary>
    public interface IPWCycleProvider
    {
        IPWCycleProviderInfo Information { get; }

        /// <summary>The manager that made the provider (and deletes it).</summary>
        IPWCycleProviderManager Parent { get; }

        /// <summary>
        /// Builds the cycle formulas in the database; returns the cycle master.
        /// </summary>
        IPWFormulaInput GenerateFormulas(IPWFormulaDatabase database, IPWFormulaInput referenceChannel, out IReadOnlyList<IPWFormulaOperation> operations,
                                         out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq);

        /// <summary>
        /// The cycle formulas already built in the database.
        /// </summary>
        IPWFormulaInput GetCycleFormulas(IPWFormulaDatabase database, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq, out IPWFormulaInput cycleCount);
    }
}
