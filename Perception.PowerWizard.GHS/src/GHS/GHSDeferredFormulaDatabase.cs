using System.Collections.Generic;
using System.Linq;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// What the GHS formula databases share: between BeginDefer and EndDefer they collect the regions to
    /// deploy (at the end or at the front), remove and rename, and keep the lines each written region holds.
    /// Each database writes the collected regions in its own EndDefer.
    /// </summary>
    internal abstract class GHSDeferredFormulaDatabase<TLine> : PropertyChanged
    {
        protected readonly Dictionary<string, List<TLine>> _regionLines = new Dictionary<string, List<TLine>>();

        protected readonly List<KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>> _deployments = new List<KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>>();

        protected readonly List<KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>> _frontDeployments = new List<KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>>();

        protected readonly List<string> _regionsToRemove = new List<string>();

        protected readonly List<KeyValuePair<string, string>> _regionsToRename = new List<KeyValuePair<string, string>>();

        private int _deferCount;

        /// <summary>A deploy asked for while another is being built (by a change the building makes) joins its batch.</summary>
        public virtual void BeginDefer()
        {
            if (_deferCount++ == 0)
            {
                ClearDeferred();
            }
        }

        /// <summary>Ends one BeginDefer: true when it ends the outermost, whose batch is then written.</summary>
        protected bool EndBatch()
        {
            return _deferCount == 0 || --_deferCount == 0;
        }

        public void DeployRegion(string region, IReadOnlyList<IPWFormulaOperation> operations, Dictionary<string, Dictionary<string, string>> userDefinedFormulas, bool addToFront = false)
        {
            // A copy: the caller's list may be cleared (its formula helper disposed) before EndDefer writes it.
            var deployment = new KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>>(region ?? string.Empty, operations?.ToList());
            // A region deployed again in the same batch is written once, as last deployed.
            _deployments.RemoveAll(d => d.Key == deployment.Key);
            _frontDeployments.RemoveAll(d => d.Key == deployment.Key);
            if (addToFront)
            {
                _frontDeployments.Add(deployment);
            }
            else
            {
                _deployments.Add(deployment);
            }
        }

        public void AddRegionToRemove(string regionToRemove)
        {
            _regionsToRemove.Add(regionToRemove ?? string.Empty);
        }

        public void AddRegionToRename(string oldName, string newName)
        {
            _regionsToRename.Add(new KeyValuePair<string, string>(oldName ?? string.Empty, newName ?? string.Empty));
        }

        /// <summary>Moves the lines of each renamed region to its new name.</summary>
        protected void RenameRegions()
        {
            foreach (var rename in _regionsToRename)
            {
                if (_regionLines.TryGetValue(rename.Key, out List<TLine> lines))
                {
                    _regionLines.Remove(rename.Key);
                    _regionLines[rename.Value] = lines;
                }
            }
        }

        /// <summary>The regions whose lines go before the batch is written: removed, or deployed again.</summary>
        protected List<string> ReplacedRegions()
        {
            return _regionsToRemove.Concat(_frontDeployments.Select(d => d.Key)).Concat(_deployments.Select(d => d.Key)).ToList();
        }

        protected void ClearDeferred()
        {
            _deployments.Clear();
            _frontDeployments.Clear();
            _regionsToRemove.Clear();
            _regionsToRename.Clear();
        }
    }
}
