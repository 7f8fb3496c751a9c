using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Property page of a connector's wires: the list holds the connectors of the other side
    /// (outputs for an input, inputs for an output); checked ones are linked to this connector.
    /// The derived pages say which side is which.
    /// </summary>
    public abstract class BlockConnectorProperties : UserControl
    {
        readonly CheckedListBox _listConnectors = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        protected IPWBlockConnector _blockConnector;
        bool _filling;

        protected BlockConnectorProperties()
        {
            Controls.Add(_listConnectors);
            _listConnectors.ItemCheck += OnItemCheck;
        }

        /// <summary>
        /// A connector counts as valid when its measurement point is.
        /// </summary>
        internal static bool IsValid(IPWBlockConnector blockConnector) => blockConnector?.Valid ?? false;

        internal abstract void AddConnection(IPWBlockConnector blockConnector);

        internal abstract IReadOnlyList<IPWBlockConnector> GetBlockConnectors(ObservableCollection<IPWBlock> blocks);

        internal abstract bool IsLinked(IPWBlockConnector blockConnector, IPWBlockConnectorLink blockConnectorLink);

        internal abstract void SetBlockConnectorLink(IPWBlockConnectorLink blockConnectorLink, IPWBlockConnector blockConnector);

        internal abstract IPWBlockConnector GetBlockConnector(IPWBlockConnectorLink blockConnectorLink);

        internal void SetupControl(IPWBlockConnector blockConnector, IPWSetup powerWizardSetup)
        {
            _blockConnector = blockConnector;
            // While the list is rebuilt, _filling keeps OnItemCheck from adding or removing links.
            _filling = true;
            _listConnectors.Items.Clear();
            var blocks = powerWizardSetup?.Diagram?.Blocks;
            if (blockConnector != null && blocks != null)
            {
                // Connectors of this connector's own block are left out, so a block cannot be
                // wired to itself; null entries are skipped.
                foreach (IPWBlockConnector candidate in GetBlockConnectors(blocks).Where(c => c != null && c.Block != blockConnector.Block))
                {
                    bool linked = blockConnector.Connections.Any(l => IsLinked(candidate, l));
                    _listConnectors.Items.Add(new ComboItem<IPWBlockConnector>(candidate, Canvas.GetDisplayName(candidate.MeasurementPoint)), linked);
                }
            }
            _filling = false;
        }

        void OnItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_filling || _blockConnector == null)
            {
                return;
            }

            // ItemCheck is raised before the check state changes, so the decision rests on
            // e.NewValue and not on the list's state.
            IPWBlockConnector candidate = (_listConnectors.Items[e.Index] as ComboItem<IPWBlockConnector>)?.Value;
            // Deploy is deferred so that the link changes on both connectors are deployed
            // together.
            Deployer.Instance.BeginDeferDeploy();
            if (e.NewValue == CheckState.Checked)
            {
                // The same link object goes into both connectors' Connections, so either side can
                // find it.
                IPWBlockConnectorLink link = new BlockConnectorLink();
                SetBlockConnectorLink(link, candidate);
                _blockConnector.Connections.Add(link);
                candidate.Connections.Add(link);
            }
            else
            {
                // The matches are copied first because the loop removes from the collection it
                // searches; every matching link goes, duplicates included.
                foreach (IPWBlockConnectorLink link in _blockConnector.Connections.Where(l => IsLinked(candidate, l)).ToList())
                {
                    _blockConnector.Connections.Remove(link);
                    candidate.Connections.Remove(link);
                }
            }
            Deployer.Instance.EndDeferDeploy();
        }
    }
}
