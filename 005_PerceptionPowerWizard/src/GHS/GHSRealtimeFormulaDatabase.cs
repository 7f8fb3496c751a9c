using System.Collections.Generic;
using System.Linq;
using Perception.Core.Property;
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
    internal class GHSRealtimeFormulaDatabase : PropertyChanged, IPWFormulaDatabase
    {
        private readonly GHSRTFDBFormulaFactory _factory = new GHSRTFDBFormulaFactory();

        private readonly Dictionary<string, List<KeyValuePair<RTFormulas, RTFormula>>> _regionLines = new Dictionary<string, List<KeyValuePair<RTFormulas, RTFormula>>>();

        private readonly List<KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>> _deployments = new List<KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>>();

        private readonly List<KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>> _frontDeployments = new List<KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>>();

        private readonly List<string> _regionsToRemove = new List<string>();

        private readonly List<KeyValuePair<string, string>> _regionsToRename = new List<KeyValuePair<string, string>>();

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

        void IPWFormulaDatabase.BeginDefer()
        {
            _deployments.Clear();
            _frontDeployments.Clear();
            _regionsToRemove.Clear();
            _regionsToRename.Clear();
        }

        void IPWFormulaDatabase.DeployRegion(string region, IReadOnlyList<IPWFormulaOperation> operations, Dictionary<string, Dictionary<string, string>> userDefinedFormulas, bool addToFront)
        {
            // A copy: the caller's list may be cleared (its formula helper disposed) before EndDefer writes it.
            var deployment = new KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>(region ?? string.Empty, operations?.ToList());
            if (addToFront)
            {
                _frontDeployments.Add(deployment);
            }
            else
            {
                _deployments.Add(deployment);
            }
        }

        void IPWFormulaDatabase.AddRegionToRemove(string regionToRemove)
        {
            _regionsToRemove.Add(regionToRemove ?? string.Empty);
        }

        void IPWFormulaDatabase.AddRegionToRename(string oldName, string newName)
        {
            _regionsToRename.Add(new KeyValuePair<string, string>(oldName ?? string.Empty, newName ?? string.Empty));
        }

        bool IPWFormulaDatabase.EndDefer()
        {
            foreach (var rename in _regionsToRename)
            {
                if (_regionLines.TryGetValue(rename.Key, out List<KeyValuePair<RTFormulas, RTFormula>> lines))
                {
                    _regionLines.Remove(rename.Key);
                    _regionLines[rename.Value] = lines;
                }
            }

            foreach (string region in _regionsToRemove.Concat(_frontDeployments.Select(d => d.Key)).Concat(_deployments.Select(d => d.Key)).ToList())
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

            _deployments.Clear();
            _frontDeployments.Clear();
            _regionsToRemove.Clear();
            _regionsToRename.Clear();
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
