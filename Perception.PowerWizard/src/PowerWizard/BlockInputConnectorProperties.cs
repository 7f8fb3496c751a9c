/*
 * Property panel for an input connector. It links the panel's own connector (the inherited
 * _blockConnector) as the destination and a chosen connector as the source. So the candidate
 * connectors are the outputs of every block, and a link counts as this connector's when its Source
 * matches.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    public class BlockInputConnectorProperties : BlockConnectorProperties
    {
        private System.ComponentModel.IContainer components;

        public BlockInputConnectorProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null connector is ignored. Otherwise a new link whose Destination is the connector is
        /// added to its Connections.
        /// </summary>
        internal override void AddConnection(IPWBlockConnector blockConnector)
        {
            if (blockConnector == null)
                return;

            if (blockConnector.Connections.Count == 0)
            {
                IPWBlockConnectorLink temp = new BlockConnectorLink();
                temp.Destination = blockConnector;
            }
            IPWBlockConnectorLink link = new BlockConnectorLink();
            link.Destination = blockConnector;
            blockConnector.Connections.Add(link);
        }

        /// <summary>
        /// Collects the Outputs of every non-null block, because only outputs can feed an input.
        /// </summary>
        internal override IReadOnlyList<IPWBlockConnector> GetBlockConnectors(ObservableCollection<IPWBlock> blocks)
        {
            List<IPWBlockConnector> blockConnectors = new List<IPWBlockConnector>();
            foreach (IPWBlock block in blocks)
            {
                if (null != block)
                {
                    blockConnectors.AddRange(block.Outputs);
                }
            }
            return blockConnectors;
        }

        internal override bool IsLinked(IPWBlockConnector blockConnector, IPWBlockConnectorLink blockConnectorLink)
        {
            if (blockConnectorLink == null)
                return false;

            return blockConnector == blockConnectorLink.Source;
        }

        internal override void SetBlockConnectorLink(IPWBlockConnectorLink blockConnectorLink, IPWBlockConnector blockConnector)
        {
            if (blockConnectorLink == null)
                return;

            blockConnectorLink.Source = blockConnector;
            // The panel's own connector is always the destination of the link.
            blockConnectorLink.Destination = _blockConnector;
        }

        internal override IPWBlockConnector GetBlockConnector(IPWBlockConnectorLink blockConnectorLink)
        {
            if (blockConnectorLink == null)
                return null;

            return blockConnectorLink.Source;
        }

        /// <summary>
        /// Disposes the component container created in InitializeComponent before the base class
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
