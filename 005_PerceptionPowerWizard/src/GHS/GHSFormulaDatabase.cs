using System.Collections.Generic;
using System.Linq;
using Perception.Core.Property;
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
    internal class GHSFormulaDatabase : PropertyChanged, IPWFormulaDatabase
    {
        private readonly GHSFDBFormulaFactory _factory;

        private readonly Dictionary<string, List<Formula>> _regionLines = new Dictionary<string, List<Formula>>();

        private readonly List<KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>> _deployments = new List<KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>>();

        private readonly List<KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>> _frontDeployments = new List<KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>>();

        private readonly List<string> _regionsToRemove = new List<string>();

        private readonly List<KeyValuePair<string, string>> _regionsToRename = new List<KeyValuePair<string, string>>();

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

        void IPWFormulaDatabase.BeginDefer()
        {
            _factory.Clear();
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
            Formulas formulas = FormulaDB.Instance.Formulas;
            formulas.SupressEvents(true);
            try
            {
                foreach (var rename in _regionsToRename)
                {
                    if (_regionLines.TryGetValue(rename.Key, out List<Formula> lines))
                    {
                        _regionLines.Remove(rename.Key);
                        _regionLines[rename.Value] = lines;
                    }
                }

                IEnumerable<string> replaced = _regionsToRemove.Concat(_frontDeployments.Select(d => d.Key)).Concat(_deployments.Select(d => d.Key));
                foreach (string region in replaced.ToList())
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
                    WriteRegion(formulas, deployment.Key, deployment.Value, LastUsedLine(formulas) + 1);
                }
            }
            finally
            {
                formulas.SupressEvents(false);
            }

            _deployments.Clear();
            _frontDeployments.Clear();
            _regionsToRemove.Clear();
            _regionsToRename.Clear();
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
                if (line.LineNumber > 0 && formulas[line.LineNumber] == line)
                {
                    formulas.Delete(line.LineNumber);
                }
            }

            _regionLines.Remove(region);
        }

        private int WriteRegion(Formulas formulas, string region, IReadOnlyList<IPWFormulaOperation> operations, int line)
        {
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
