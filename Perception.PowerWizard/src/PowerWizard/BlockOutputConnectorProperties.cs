/*
 * Property panel for an output connector. It mirrors the input variant: the panel's own connector
 * (the inherited _blockConnector) is the link source and the chosen connector is the destination.
 * So the candidates are the Inputs of every block, and a link counts as this connector's when its
 * Destination matches.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    public class BlockOutputConnectorProperties : BlockConnectorProperties
    {
        private System.ComponentModel.IContainer components;

        public BlockOutputConnectorProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null connector is ignored. Otherwise a new link whose Source is the connector is added
        /// to its Connections.
        /// </summary>
        internal override void AddConnection(IPWBlockConnector blockConnector)
        {
            if (blockConnector == null)
                return;

            if (blockConnector.Connections.Count == 0)
            {
                IPWBlockConnectorLink temp = new BlockConnectorLink();
                temp.Source = blockConnector;
            }
            IPWBlockConnectorLink link = new BlockConnectorLink();
            link.Source = blockConnector;
            blockConnector.Connections.Add(link);
        }

        /// <summary>
        /// Collects the Inputs of every non-null block, because an output can only feed inputs.
        /// </summary>
        internal override IReadOnlyList<IPWBlockConnector> GetBlockConnectors(ObservableCollection<IPWBlock> blocks)
        {
            List<IPWBlockConnector> blockConnectors = new List<IPWBlockConnector>();
            foreach (IPWBlock block in blocks)
            {
                if (null != block)
                {
                    blockConnectors.AddRange(block.Inputs);
                }
            }
            return blockConnectors;
        }

        internal override bool IsLinked(IPWBlockConnector blockConnector, IPWBlockConnectorLink blockConnectorLink)
        {
            if (blockConnectorLink == null)
                return false;

            return blockConnector == blockConnectorLink.Destination;
        }

        internal override void SetBlockConnectorLink(IPWBlockConnectorLink blockConnectorLink, IPWBlockConnector blockConnector)
        {
            if (blockConnectorLink == null)
                return;

            blockConnectorLink.Destination = blockConnector;
            // The panel's own connector is always the source of the link.
            blockConnectorLink.Source = _blockConnector;
        }

        internal override IPWBlockConnector GetBlockConnector(IPWBlockConnectorLink blockConnectorLink)
        {
            if (blockConnectorLink == null)
                return null;

            return blockConnectorLink.Destination;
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
