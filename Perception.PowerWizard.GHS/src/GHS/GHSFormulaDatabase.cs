/*
 * Keeps the post-processing formulas in FormulaDB in step with the regions collected by the shared
 * deferral base. The constructor creates the factory that builds operations, and BeginDefer clears
 * that factory so name lookups see only the current batch. EndDefer writes only when the outermost
 * deferral ends. It runs renames, deletions and insertions with the collection's events
 * suppressed, then records in _regionLines the Formula objects each region wrote, so that a later
 * batch can delete them.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.FormulaDatabase;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// The post-processing formula database of the GHS hardware: the program's formula database
    /// (FormulaDB). Between BeginDefer and EndDefer regions are deployed, removed and renamed; EndDefer
    /// writes them: the lines of a region removed or deployed again are deleted, and each named operation
    /// of a deployed region becomes a line (its name, formula text and units) after the last used line,
    /// or before the first line when the region goes to the front.
    /// </summary>
    internal class GHSFormulaDatabase : GHSDeferredFormulaDatabase<Formula>, IPWFormulaDatabase
    {
        private readonly GHSFDBFormulaFactory _factory;

        internal GHSFormulaDatabase(GHSPowerWizardHardwareProvider provider)
        {
            _factory = new GHSFDBFormulaFactory(provider);
        }

        IPWFormulaFactory IPWFormulaDatabase.FormulaFactory
        {
            get { return _factory; }
        }

        bool IPWFormulaDatabase.Initialized
        {
            get { return true; }
        }

        public override void BeginDefer()
        {
            // The factory is cleared on every BeginDefer, nested ones included, while the base
            // clears the collected regions only on the outermost.
            _factory.Clear();
            base.BeginDefer();
        }

        bool IPWFormulaDatabase.EndDefer()
        {
            if (!EndBatch())
            {
                return false;
            }
            Formulas formulas = FormulaDB.Instance.Formulas;
            formulas.SupressEvents(true);
            try
            {
                // Renames run first, so a region renamed and redeployed in one batch finds its old
                // lines under the new name and has them deleted.
                RenameRegions();
                foreach (string region in ReplacedRegions())
                {
                    RemoveRegion(formulas, region);
                }

                int frontLine = 1;
                foreach (var deployment in _frontDeployments)
                {
                    frontLine = WriteRegion(formulas, deployment.Key, deployment.Value, frontLine);
                }

                foreach (var deployment in _deployments)
                {
                    // The last used line is found again for each region, so each one lands
                    // directly after the previous region, ahead of any empty lines at the end.
                    WriteRegion(formulas, deployment.Key, deployment.Value, LastUsedLine(formulas) + 1);
                }
            }
            finally
            {
                formulas.SupressEvents(false);
            }

            ClearDeferred();
            return true;
        }

        private void RemoveRegion(Formulas formulas, string region)
        {
            if (!_regionLines.TryGetValue(region, out List<Formula> lines))
            {
                return;
            }

            foreach (Formula line in lines)
            {
                // A line is deleted only while its line number is positive and the collection
                // still holds that same Formula at that number; otherwise it is left in place.
                if (line.LineNumber > 0 && formulas[line.LineNumber] == line)
                {
                    formulas.Delete(line.LineNumber);
                }
            }

            _regionLines.Remove(region);
        }

        private int WriteRegion(Formulas formulas, string region, IReadOnlyList<IPWFormulaOperation> operations, int line)
        {
            // Only FDBItem operations that have a name become lines; unnamed ones are skipped.
            List<FDBItem> items = (operations ?? new List<IPWFormulaOperation>()).OfType<FDBItem>().Where(op => !string.IsNullOrEmpty(op.Name)).ToList();
            List<Formula> lines = new List<Formula>();
            if (items.Count > 0)
            {
                formulas.Insert(line, items.Count);
                for (int n = 0; n < items.Count; n++)
                {
                    Formula formula = formulas[line + n];
                    formula.Name = items[n].FormulaName;
                    formula.Expression = items[n].Expression;
                    formula.Units = items[n].Units ?? string.Empty;
                    lines.Add(formula);
                }
            }

            // The entry is replaced even when no line was written, so the region is recorded with
            // an empty list.
            _regionLines[region] = lines;
            return line + items.Count;
        }

        private static int LastUsedLine(Formulas formulas)
        {
            for (int line = formulas.Count; line > 0; line--)
            {
                Formula formula = formulas[line];
                if (!string.IsNullOrEmpty(formula.Name) || !string.IsNullOrEmpty(formula.Expression))
                {
                    return line;
                }
            }

            return 0;
        }
    }
}
