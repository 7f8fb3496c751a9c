using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface defining a Formula Database.
    /// This can be a formula database that handles formulas for Realtime acquisition.
    /// Or post data processing.
    /// </summary>
    public interface IPWFormulaDatabase
    {
        /// <summary>
        /// Opens a deferred batch that EndDefer closes. The region calls below are meant to run
        /// between the two.
        /// </summary>
        void BeginDefer();
        /// <summary>
        /// userDefinedFormulas has the same shape as the map passed to GenerateFormulas. addToFront
        /// is false unless the caller asks for it.
        /// </summary>
        void DeployRegion(string region, IReadOnlyList<IPWFormulaOperation> operations, Dictionary<string, Dictionary<string, string>> userDefinedFormulas,
            bool addToFront = false);
        void AddRegionToRemove(string regionToRemove);
        void AddRegionToRename(string oldName, string newName);
        /// <summary>
        /// Closes the batch and reports its outcome as a bool.
        /// </summary>
        bool EndDefer();
        /// <summary>
        /// Gets the formula factory used to create formulas.
        /// May be a realtime or post processing formula factory.
        /// </summary>
        IPWFormulaFactory FormulaFactory { get; }
        /// <summary>
        /// Gets whether the database has been initialized with operations or not.
        /// If initialized it will contain formulas and inputs.
        /// </summary>
        bool Initialized { get; }
    }
}
