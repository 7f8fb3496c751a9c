/*
 * Asks the user to confirm deleting an efficiency block, a block connector or a whole block, then
 * removes the object and everything that hangs on it. Before the connector and block dialogs are
 * shown, the ContainsLinkSource overloads collect the cycle-provider users and efficiency blocks
 * that depend on the object, and the GetListOfSourceUsers overloads turn them into indented lines
 * for the message text. After confirmation the object is taken out of its diagram collection and
 * disposed, and the cycle providers that were read from its measurement points beforehand are
 * deleted from their parents. Connector deletion runs inside a deferred-deploy bracket on
 * Deployer.Instance. Deleting the only block in a diagram puts a new empty block in its place.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Perception.PowerWizard.Interfaces;
using Perception.Common;
using Perception.PowerWizard.Properties;
using Perception.Components;
using Perception.Core.Extensions;
using Perception.PowerWizard.Data;

namespace Perception.PowerWizard
{
    internal static class BlockHelper
    {
        /// <summary>
        /// Prefix for each line of the dependency lists shown in confirmation messages: three
        /// spaces, a dash and a space.
        /// </summary>
        const string cIndentedListItem = "   - ";

        /// <summary>
        /// Asks for confirmation and then removes and disposes the block. A null block returns at
        /// once without showing a dialog.
        /// </summary>
        internal static void DeleteEfficiencyBlock(IWin32Window parent, IPWEfficiencyBlock efficiencyBlock, IPWSetup powerWizardSetup)
        {
            if (efficiencyBlock == null)
                return;

            String strMessage = String.Format(Resources.IDS_DELETE_EFFBLOCK_MESSAGE, efficiencyBlock.Name, Environment.NewLine);
            String strCaption = Resources.IDS_CONFIRM_DELETE_EFF;
            DialogResult result = PerceptionMessageBox.Show(parent, strMessage, strCaption,
                    PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1);
            // Any dialog result other than Cancel counts as confirmation.
            if (result != DialogResult.Cancel)
            {
                IPWEfficiencyBlock block = efficiencyBlock; // kepp a reference to avoid getting disposed
                // If the setup, diagram or collection is null, nothing is removed, but the block
                // is still disposed on the next line.
                powerWizardSetup?.Diagram?.EfficiencyBlocks?.Remove(efficiencyBlock);
                block?.Dispose();
            }
        }

        /// <summary>
        /// Returns true only when the user confirmed and the connector was deleted. It returns
        /// false for a null connector or on Cancel. The message lists cycle-provider users and
        /// efficiency blocks that depend on the connector's measurement point, so the user sees
        /// what will lose its source.
        /// </summary>
        internal static bool DeleteBlockConnector(IWin32Window parent, IPWBlockConnector blockConnector, IPWSetup powerWizardSetup)
        {
            if (blockConnector == null)
                return false;

            String strMessage = string.Empty;
            IList<IPWCycleProviderUser> linked_users;
            IList<IPWEfficiencyBlock> linked_eff_blocks;
            // Both out lists are always non-null afterwards, so the cleanup loop further down can
            // iterate linked_eff_blocks without a null check.
            bool sourceBlock = ContainsLinkSource(blockConnector, out linked_users, out linked_eff_blocks);
            if (sourceBlock)
            {
                string strUsers = GetListOfSourceUsers(linked_users);
                string strEffBlocks = GetListOfSourceUsers(linked_eff_blocks);

                string strDeleteConnectorLinked = string.Empty;
                string strEffciencyBlockLinked = string.Empty;
                if (!string.IsNullOrEmpty(strUsers))
                {
                    strDeleteConnectorLinked = string.Format(Resources.IDS_CYCLE_DETECTOR_USED, Environment.NewLine, strUsers);
                }
                if (!string.IsNullOrEmpty(strEffBlocks))
                {
                    strEffciencyBlockLinked = string.Format(Resources.IDS_USED_IN_EFFICIENCY, Environment.NewLine, strEffBlocks);
                }

                // The arguments are the connector name, a newline, and the two dependency
                // sections. A section is an empty string when there is nothing to list, so it adds
                // no text.
                strMessage = string.Format(
                    Resources.IDS_DELETE_BLOCKCONNECTOR_MESSAGE_LINKED,
                    new object[] {
                        blockConnector.Name,
                        Environment.NewLine,
                        strDeleteConnectorLinked,
                        strEffciencyBlockLinked
                    });
            }
            else
            {
                strMessage = string.Format(Resources.IDS_DELETE_BLOCKCONNECTOR_MESSAGE, blockConnector.Name, Environment.NewLine);
            }

            String strCaption = Resources.IDS_CONFIRM_DELETE_CONNECTOR;
            DialogResult result = PerceptionMessageBox.Show(parent, strMessage, strCaption,
                    PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1);
            if (result == DialogResult.Cancel)
                return false;

            // Validity is read while the connector still exists and is passed to EndDeferDeploy at
            // the end.
            bool isValid = BlockConnectorProperties.IsValid(blockConnector);
            // Deployment is deferred until the connector, its cycle provider and any emptied
            // efficiency blocks are all gone, and is released once at the end.
            Deployer.Instance.BeginDeferDeploy();
            // The cycle provider is looked up while the connector is still intact, before Dispose
            // runs.
            var cp = blockConnector?.MeasurementPoint?.CycleProvider;
            blockConnector?.Dispose();
            if (null != cp)
            {
                cp.Parent?.DeleteCycleProvider(cp);
            }
            
            // auxiliaries dispose

            foreach (IPWEfficiencyBlock eff_blk in linked_eff_blocks)
            {
                // Only efficiency blocks left with no inputs and no outputs after the deletion are
                // removed and disposed. A block whose Inputs or Outputs is null compares as not
                // equal to 0 and is kept.
                if (eff_blk is IPWEfficiencyBlock && eff_blk?.Inputs?.Count == 0 && eff_blk?.Outputs?.Count == 0)
                {
                    eff_blk?.Diagram?.EfficiencyBlocks?.Remove(eff_blk);
                    eff_blk?.Dispose();
                }
            }

            // Must pair with BeginDeferDeploy above. Every path that reaches the deletion passes
            // through here.
            Deployer.Instance.EndDeferDeploy(isValid);
            return true;
        }

        /// <summary>
        /// Builds one indented line per user, taken from its measurement-point Identifier, joined
        /// by Environment.NewLine. For users A and B it gives "   - A", a newline, then "   - B". A
        /// null or empty list gives an empty string. A user that is not an IPWMeasurementPoint
        /// gives a line with only the prefix.
        /// </summary>
        private static string GetListOfSourceUsers(IList<IPWCycleProviderUser> linked_users)
        {
            string returnString = string.Empty;
            if (linked_users != null && linked_users.Count > 0)
            {
                returnString = cIndentedListItem + (linked_users[0] as IPWMeasurementPoint)?.Identifier;
                for (int i = 1; i < linked_users.Count; ++i)
                {
                    returnString += Environment.NewLine;
                    returnString += cIndentedListItem + (linked_users[i] as IPWMeasurementPoint)?.Identifier;
                }
            }
            return returnString;
        }

        /// <summary>
        /// Same layout as the user overload, but each line holds the efficiency block's Name.
        /// </summary>
        private static string GetListOfSourceUsers(IList<IPWEfficiencyBlock> linked_eff_blocks)
        {
            string returnString = string.Empty;
            if (linked_eff_blocks != null && linked_eff_blocks.Count > 0)
            {
                returnString += cIndentedListItem + linked_eff_blocks[0].Name;
                for (int i = 1; i < linked_eff_blocks.Count; ++i)
                {
                    returnString += Environment.NewLine;
                    returnString += cIndentedListItem + linked_eff_blocks[i].Name;
                }
            }
            return returnString;
        }

        /// <summary>
        /// Combines both lists: users first, then efficiency blocks. A newline separates the two
        /// groups only when the user part is non-empty. If both lists are empty, the result is an
        /// empty string.
        /// </summary>
        private static string GetListOfSourceUsers(IList<IPWCycleProviderUser> linked_users, IList<IPWEfficiencyBlock> linked_eff_blocks)
        {
            string returnString = string.Empty;
            if (linked_users != null && linked_users.Count > 0)
            {
                returnString = cIndentedListItem + (linked_users[0] as IPWMeasurementPoint)?.Identifier;
                for (int i = 1; i < linked_users.Count; ++i)
                {
                    returnString += Environment.NewLine;
                    returnString += cIndentedListItem + (linked_users[i] as IPWMeasurementPoint)?.Identifier;
                }
            }

            if (linked_eff_blocks != null && linked_eff_blocks.Count > 0)
            {
                if (!string.IsNullOrEmpty(returnString))
                {
                    returnString += Environment.NewLine;
                }

                returnString += cIndentedListItem + linked_eff_blocks[0].Name;
                for (int i = 1; i < linked_eff_blocks.Count; ++i)
                {
                    returnString += Environment.NewLine;
                    returnString += cIndentedListItem + linked_eff_blocks[i].Name;
                }
            }
            return returnString;
        }

        /// <summary>
        /// True when the connector's measurement point feeds cycle-provider users or is registered
        /// with efficiency blocks. For a null connector or measurement point, it returns false with
        /// both lists empty but non-null.
        /// </summary>
        private static bool ContainsLinkSource(IPWBlockConnector blockConnector, out IList<IPWCycleProviderUser> linked_users, out IList<IPWEfficiencyBlock> linked_eff_blocks)
        {
            bool linkSourceFromBlockConnector = false;
            bool linkSourceFromeEfficiencyBlock = false;
            linked_users   = new List<IPWCycleProviderUser>();
            linked_eff_blocks = new List<IPWEfficiencyBlock>();

            if (null != blockConnector && null != blockConnector.MeasurementPoint)
            {
                if (null != blockConnector.MeasurementPoint)
                {
                    // This replaces the empty list assigned above with whatever the measurement
                    // point reports.
                    linkSourceFromBlockConnector = blockConnector.MeasurementPoint.IsCycleProviderLinkSource(out linked_users);
                }

                linkSourceFromeEfficiencyBlock = IsUsedByeffeciencyBlock(blockConnector, out linked_eff_blocks);
            }

            return linkSourceFromBlockConnector || linkSourceFromeEfficiencyBlock;
        }

        /// <summary>
        /// The connector must be non-null, because its MeasurementPoint is read directly. Only a
        /// measurement point that is an IPWEfficiencyItem can have efficiency users. Any other
        /// point yields false and an empty list.
        /// </summary>
        private static bool IsUsedByeffeciencyBlock(IPWBlockConnector blockConnector, out IList<IPWEfficiencyBlock> linked_eff_blocks)
        {
            bool linkSourceFromeEfficiencyBlock = false;
            linked_eff_blocks = new List<IPWEfficiencyBlock>();
            IPWEfficiencyItem efficiencyItem = blockConnector.MeasurementPoint as IPWEfficiencyItem;
            if (efficiencyItem != null)
            {
                // The registered users are copied into a fresh list, so later changes to that list
                // do not touch RegisteredUsers.
                linkSourceFromeEfficiencyBlock = efficiencyItem.RegisteredUsers.Count > 0;
                foreach (var block in efficiencyItem.RegisteredUsers)
                {
                    linked_eff_blocks.Add(block);
                }
            }
            return linkSourceFromeEfficiencyBlock;
        }

        /// <summary>
        /// Returns true when the block was deleted, and false for a null block or on Cancel. The
        /// message lists dependents of all the block's connectors. Links between the block's own
        /// connectors are left out.
        /// </summary>
        internal static bool DeleteBlock(IWin32Window parent, IPWBlock block, IPWSetup powerWizardSetup, Canvas canvas)
        {
            if (block == null)
                return false;

            List<IPWCycleProviderUser> linkedUsers;
            List<IPWEfficiencyBlock> linkedEffBlocks;
            bool isLinkSource = ContainsLinkSource(block, out linkedUsers, out linkedEffBlocks);

            String strMessage = string.Empty;
            if (isLinkSource)
            {
                string strUsers = GetListOfSourceUsers(linkedUsers);
                string strEffBlocks = GetListOfSourceUsers(linkedEffBlocks);

                string strDeleteConnectorLinked = string.Empty;
                string strEffciencyBlockLinked = string.Empty;
                if (!string.IsNullOrEmpty(strUsers))
                {
                    strDeleteConnectorLinked = string.Format(Resources.IDS_CYCLE_DETECTOR_USED, Environment.NewLine, strUsers);
                }
                if (!string.IsNullOrEmpty(strEffBlocks))
                {
                    strEffciencyBlockLinked = string.Format(Resources.IDS_USED_IN_EFFICIENCY, Environment.NewLine, strEffBlocks);
                }

                strMessage = string.Format( 
                    Resources.IDS_DELETE_BLOCK_MESSAGE_LINKED, 
                    new object[] { block.Name,
                                   Environment.NewLine, 
                                   strDeleteConnectorLinked, 
                                   strEffciencyBlockLinked
                    });
            }
            else
            {
                strMessage = string.Format(Resources.IDS_DELETE_BLOCK_MESSAGE, block.Name, Environment.NewLine);
            }
            
            string strCaption = Resources.IDS_CONFIRM_DELETE_COMPONENT;
            DialogResult result = PerceptionMessageBox.Show(parent, strMessage, strCaption,
                    PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Question,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
            if (result == DialogResult.Cancel)
                return false;

            // The diagram and the cycle providers are captured before the block is removed and
            // disposed, so they can still be reached afterwards.
            IPWDiagram diagram = powerWizardSetup?.Diagram;
            IPWBlock deleted_block = block;
            var cp_list = GetCycleProviders(block);
            diagram?.Blocks?.Remove(block);
            deleted_block?.Dispose();
            // Each cycle provider collected from the block's connectors is deleted from its own
            // parent after the block is gone.
            foreach (IPWCycleProvider cp in cp_list)
            {
                cp?.Parent?.DeleteCycleProvider(cp);
            }

            //Create new block if last block has been deleted.
            if (diagram != null && diagram.Blocks != null && diagram.Blocks.Count == 0)
            {
                // The replacement block is placed at (0, 0), added to the diagram and made the
                // canvas's active object. The diagram therefore never stays empty after a
                // deletion.
                block = diagram.CreateBlock();
                block.Location = new Tuple<int, int>(0, 0);
                diagram.Blocks.Add(block);
                canvas?.SetActiveObjects(block, canvas?.GetBlockContainerForBlock(block));
            }
            return true;
        }

        /// <summary>
        /// Collects the non-null cycle providers of the block's input connectors, then of its
        /// output connectors, in that order. A null block gives an empty list.
        /// </summary>
        internal static List<IPWCycleProvider> GetCycleProviders(IPWBlock block)
        {
            var cp_list = new List<IPWCycleProvider>();
            if (block != null)
            {
                foreach (IPWBlockConnector input in block.Inputs)
                {
                    IPWCycleProvider cp = input?.MeasurementPoint?.CycleProvider;
                    if (cp != null)
                    {
                        cp_list.Add(cp);
                    }
                }
                foreach (IPWBlockConnector output in block.Outputs)
                {
                    IPWCycleProvider cp = output?.MeasurementPoint?.CycleProvider;
                    if (cp != null)
                    {
                        cp_list.Add(cp);
                    }
                }
            }
            return cp_list;
        }

        /// <summary>
        /// The block must be non-null. Users reached through this block's own measurement points
        /// are excluded, so only outside dependents are reported. Returns true when at least one
        /// user or efficiency block was found.
        /// </summary>
        private static bool ContainsLinkSource(IPWBlock block, out List<IPWCycleProviderUser> linkedUsers, out List<IPWEfficiencyBlock> linkedEffBlocks)
        {
            // Holds the measurement points of all of this block's inputs and outputs. They are
            // removed from each connector's user list below.
            List<IPWCycleProviderUser> exclusionList = new List<IPWCycleProviderUser>();
            GetCycleProviderExclusionListFromConnectorsInThisBlock(block, ref exclusionList);

            linkedUsers = new List<IPWCycleProviderUser>();
            linkedEffBlocks = new List<IPWEfficiencyBlock>();
            foreach (IPWBlockConnector blkConnector in block.Inputs)
            {
                if (null != blkConnector && blkConnector.MeasurementPoint != null)
                {
                    GetCycleProviderUsers(blkConnector.MeasurementPoint, exclusionList, linkedUsers);
                    IList<IPWEfficiencyBlock> linkedEffBlocksTmp;
                    if (IsUsedByeffeciencyBlock(blkConnector, out linkedEffBlocksTmp))
                    {
                        // Efficiency blocks from the input side are appended as returned.
                        linkedEffBlocks.AddRange(linkedEffBlocksTmp);
                    }
                }
            }
            foreach (IPWBlockConnector blkConnector in block.Outputs)
            {
                if (null != blkConnector && blkConnector.MeasurementPoint != null)
                {
                    GetCycleProviderUsers(blkConnector.MeasurementPoint, exclusionList, linkedUsers);
                    IList<IPWEfficiencyBlock> linkedEffBlocksTmp;
                    if (IsUsedByeffeciencyBlock(blkConnector, out linkedEffBlocksTmp))
                    {
                        foreach (IPWEfficiencyBlock effBlock in linkedEffBlocksTmp)
                        {
                            // For outputs, an efficiency block is added only if no listed block
                            // has the same Name.
                            if (!ContainsEfficiencyBlock(linkedEffBlocks, effBlock))
                            {
                                linkedEffBlocks.Add(effBlock);
                            }
                        }

                    }
                }
            }
            return (linkedUsers.Count + linkedEffBlocks.Count) > 0;
        }

        /// <summary>
        /// Matching is by Name, not by reference, so two distinct blocks with equal names count as
        /// already present.
        /// </summary>
        static private bool ContainsEfficiencyBlock(List<IPWEfficiencyBlock> linked_eff_blocks, IPWEfficiencyBlock newBlock)
        {
            foreach (var eff_block in linked_eff_blocks)
            {
                if (eff_block.Name == newBlock.Name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A null measurement point adds nothing. Otherwise the users returned by
        /// IsCycleProviderLinkSource, minus the excluded ones, are appended. For example, users {A,
        /// B} with A excluded add only B.
        /// </summary>
        static private void GetCycleProviderUsers(IPWMeasurementPoint measurementPoint, List<IPWCycleProviderUser> exclusionList, List<IPWCycleProviderUser> linkedUsers)
        {
            if (measurementPoint == null)
                return;

            IList<IPWCycleProviderUser> users;
            if (measurementPoint.IsCycleProviderLinkSource(out users))
            {
                foreach (IPWCycleProviderUser user in exclusionList)
                {
                    // This removes entries from the list that IsCycleProviderLinkSource handed
                    // back, before it is appended.
                    users.Remove(user);
                }
                linkedUsers.AddRange(users);
            }
        }

        /// <summary>
        /// Creates the list if it is null, then adds each non-null connector's measurement point
        /// from inputs and outputs. A point that is not an IPWCycleProviderUser is added as null.
        /// </summary>
        static private void GetCycleProviderExclusionListFromConnectorsInThisBlock(IPWBlock block, ref List<IPWCycleProviderUser> exclusionList)
        {
            if (exclusionList == null)
            {
                exclusionList = new List<IPWCycleProviderUser>();
            }
            foreach (IPWBlockConnector blkConnector in block.Inputs)
            {
                if (null != blkConnector && blkConnector.MeasurementPoint != null)
                {
                    exclusionList.Add(blkConnector.MeasurementPoint as IPWCycleProviderUser);
                }
            }
            foreach (IPWBlockConnector blkConnector in block.Outputs)
            {
                if (null != blkConnector && blkConnector.MeasurementPoint != null)
                {
                    exclusionList.Add(blkConnector.MeasurementPoint as IPWCycleProviderUser);
                }
            }
        }
    }
}
