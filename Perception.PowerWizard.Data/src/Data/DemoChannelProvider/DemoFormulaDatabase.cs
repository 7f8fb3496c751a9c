using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
    /// <summary>
    /// Demo implementation of the formula database. It collects deployed operations in order and
    /// reports success from EndDefer without evaluating them.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Implementation of IFormulaDatabase which is a bridge allowing RTDB to build it's own lookup table of operations
    /// </summary>
    internal class DemoFormulaDatabase : Perception.PowerWizard.Interfaces.IPWFormulaDatabase
    {

        #region Private Members

        /// <summary>
        /// Each database owns its own demo factory, and region marker operations for DeployRegion
        /// are built from it.
        /// </summary>
        private Perception.PowerWizard.Interfaces.IPWFormulaFactory _factory = new DemoPowerWizardFormulaFactory();

        /// <summary>
        /// Holds every deployed operation in the order it was added. BeginDefer empties it and
        /// DeployRegion appends to it.
        /// </summary>
        private List<Perception.PowerWizard.Interfaces.IPWFormulaOperation> _operations = new List<Perception.PowerWizard.Interfaces.IPWFormulaOperation>();

        #endregion Private Members

        #region Construction

        public DemoFormulaDatabase()
        {
        }

        #endregion Construction

        #region IFormulaDatabase Members
        /// <summary>
        /// Factory to create re-usable operations known to PowerWizard
        /// </summary>
        Perception.PowerWizard.Interfaces.IPWFormulaFactory Perception.PowerWizard.Interfaces.IPWFormulaDatabase.FormulaFactory
        {
            // Always the same factory instance for the life of this database.
            get { return _factory; }
        }

        /// <summary>
        /// Disposes and clears any cached operations before new operations are deferred
        /// </summary>
        void Perception.PowerWizard.Interfaces.IPWFormulaDatabase.BeginDefer()
        {
            // Operations from an earlier deferral are disposed before the list is emptied, so each
            // BeginDefer starts from an empty list.
            _operations?.Dispose();
            _operations.Clear();
        }

        /// <summary>
        /// Appends the given operations to the end of the list. A non-empty region name brackets
        /// them with a region start marker before and a region end marker after. The addToFront
        /// flag and userDefinedFormulas are not read here, so new operations always go to the end.
        /// </summary>
        void Perception.PowerWizard.Interfaces.IPWFormulaDatabase.DeployRegion(string region,
            IReadOnlyList<Perception.PowerWizard.Interfaces.IPWFormulaOperation> operations,
            Dictionary<string, Dictionary<string, string>> userDefinedFormulas,
            bool addToFront)
        {
            //Add region to beginning
            if (!string.IsNullOrEmpty(region))
            {
                // A separate helper is used for the start marker so that its Operations hold only
                // that marker. The helper is disposed once they are copied into the list.
                using (Data.Formula.GenericFormulaHelper helper = new Data.Formula.GenericFormulaHelper(_factory))
                {
                    // The start marker must be added before the region's operations so that the
                    // region encloses them.
                    helper.AddRegionStart(region);
                    _operations.AddRange(helper.Operations);
                }
            }

            // With a null or empty region name, only this step runs, and the operations are added
            // without markers.
            _operations.AddRange(operations);

            //Add region to end
            if (!string.IsNullOrEmpty(region))
            {
                // A new helper is used for the end marker, so the start marker already copied is
                // not added a second time.
                using (Data.Formula.GenericFormulaHelper helper = new Data.Formula.GenericFormulaHelper(_factory))
                {
                    helper.AddRegionEnd(region);
                    _operations.AddRange(helper.Operations);
                }
            }
        }

        /// <summary>
        /// Adds a region name to be removed
        /// </summary>
        /// <param name="regionToRemove">The region to remove</param>
        void Perception.PowerWizard.Interfaces.IPWFormulaDatabase.AddRegionToRemove(string regionToRemove)
        {

        }

        /// <summary>
        /// Adds a region name to be renamed
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        void Perception.PowerWizard.Interfaces.IPWFormulaDatabase.AddRegionToRename(string oldName, string newName)
        {

        }

        /// <summary>
        /// Apply all the block operations to the database.
        /// </summary>
        /// <remarks>BeginDefer must have been called first to ensure that we are deferring operations, otherwise it can't work.</remarks>
        /// <returns>Returns true if operation successful, false otherwise</returns>
        bool Perception.PowerWizard.Interfaces.IPWFormulaDatabase.EndDefer()
        {
            // The loop body is empty, so no collected operation is evaluated.
            foreach (var operation in _operations)
            {
            }
            // Always reports success, whatever is in the list, and even if BeginDefer was never
            // called.
            return true;
        }

        /// <summary>
        /// true if the formula database is initialized..
        /// </summary>
        bool Perception.PowerWizard.Interfaces.IPWFormulaDatabase.Initialized => true;

        #endregion IFormulaDatabase Members
    }
}
