using System.Collections.Generic;
using System.Linq;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;

namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// The real-time formula database of the GHS hardware: the real-time formulas of every mainframe
    /// (RTFormulasManager). Between BeginDefer and EndDefer regions are deployed, removed and renamed;
    /// EndDefer writes them to each mainframe's formulas and deploys them there: the lines of a region
    /// removed or deployed again are deleted, and each named operation of a deployed region becomes a line
    /// (its name, formula text, units and whether its results are stored), at the end or, for a region that goes to the front, at the top.
    /// It is initialized once a mainframe has real-time formulas.
    /// </summary>
    internal class GHSRealtimeFormulaDatabase : GHSDeferredFormulaDatabase<KeyValuePair<RTFormulas, RTFormula>>, IPWFormulaDatabase
    {
        private readonly GHSRTFDBFormulaFactory _factory = new GHSRTFDBFormulaFactory();

        IPWFormulaFactory IPWFormulaDatabase.FormulaFactory
        {
            get { return _factory; }
        }

        internal bool Initialized
        {
            get { return RTFormulasManager.Instance.GetFormulas().Any(); }
        }

        bool IPWFormulaDatabase.Initialized
        {
            get { return Initialized; }
        }

        bool IPWFormulaDatabase.EndDefer()
        {
            if (!EndBatch())
            {
                return false;
            }
            RenameRegions();
            foreach (string region in ReplacedRegions())
            {
                if (_regionLines.TryGetValue(region, out List<KeyValuePair<RTFormulas, RTFormula>> lines))
                {
                    foreach (var line in lines)
                    {
                        line.Key.Delete(line.Value);
                    }
                    _regionLines.Remove(region);
                }
            }

            bool deployed = false;
            foreach (RTFormulas formulas in RTFormulasManager.Instance.GetFormulas())
            {
                formulas.StartFormulaUpdate();
                try
                {
                    int frontLine = 1;
                    foreach (var deployment in _frontDeployments)
                    {
                        frontLine = WriteRegion(formulas, deployment.Key, deployment.Value, frontLine);
                    }

                    foreach (var deployment in _deployments)
                    {
                        WriteRegion(formulas, deployment.Key, deployment.Value, formulas.Count + 1);
                    }
                }
                finally
                {
                    formulas.EndFormulaUpdate(true);
                }
                deployed = true;
            }

            ClearDeferred();
            NotifyPropertyChanged(nameof(Initialized));
            return deployed;
        }

        private int WriteRegion(RTFormulas formulas, string region, IReadOnlyList<IPWFormulaOperation> operations, int line)
        {
            List<RTFDBDataProviderItem> items = (operations ?? new List<IPWFormulaOperation>()).OfType<RTFDBDataProviderItem>().Where(op => !string.IsNullOrEmpty(op.Name)).ToList();
            if (!_regionLines.TryGetValue(region, out List<KeyValuePair<RTFormulas, RTFormula>> lines))
            {
                lines = new List<KeyValuePair<RTFormulas, RTFormula>>();
                _regionLines[region] = lines;
            }

            if (items.Count > 0)
            {
                formulas.Insert(line, items.Count);
                for (int n = 0; n < items.Count; n++)
                {
                    RTFormula formula = formulas[line + n];
                    formula.Name = items[n].FormulaName;
                    formula.Expression = items[n].Expression;
                    formula.Units = items[n].Units ?? string.Empty;
                    formula.StorageEnabled = ((IPWFormulaOperation)items[n]).StorageEnabled;
                    lines.Add(new KeyValuePair<RTFormulas, RTFormula>(formulas, formula));
                }
            }

            return line + items.Count;
        }
    }
}
