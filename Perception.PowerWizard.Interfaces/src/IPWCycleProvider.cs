using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// A source of cycles (start/end times) that measurement points average over.
    /// </summary>
    public interface IPWCycleProvider : System.ComponentModel.INotifyPropertyChanged, IPWConfigViaKeyValuePairs
    {
        IPWCycleProviderInfo Information { get; }

        /// <summary>
        /// The manager that created the provider and deletes it.
        /// </summary>
        IPWCycleProviderManager Parent { get; }

        /// <summary>
        /// The channel whose signal gives the cycles; null where they come from elsewhere (a link,
        /// a fixed interval).
        /// </summary>
        IPWChannel Source { get; }

        /// <summary>
        /// The measurement point whose cycles are taken over; null unless the provider is a link.
        /// </summary>
        IPWMeasurementPoint Link { get; }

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
