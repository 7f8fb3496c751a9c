/*
 * Builds a read-only dialog that lists the in-use measurement channels of a power setup diagram as
 * a three-level tree of mainframe, component and channel. Each channel row shows the channel user
 * name, an optional user-defined formula name and the sensor. The detail combo box picks the
 * layout: one merged list for the whole diagram, one list view group per block, or one group per
 * block connector. The constructor fills the list with the first combo entry, and each committed
 * combo change refills it from the stored setup. The print buttons send the list view's text to a
 * printer or a preview, and Escape closes the dialog with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.PowerWizard;
using Perception.PowerWizard.Interfaces;
using Perception.DXperience;
using Perception.ILO.Engine.Interfaces;


namespace Perception.PowerWizard
{
    public partial class ChannelAssignmentForm : PerceptionForm
    {
        #region Private Members

        /// <summary>
        /// Setup shown by the dialog, kept so that a later change of detail level can rebuild the
        /// list; it is set to null again when the form is disposed.
        /// </summary>
        private IPWSetup _powerWizardSetup;

        #endregion

        #region Constructors

        /// <summary>
        /// The combo entries are added and the first one selected before the first fill, because
        /// the fill reads its detail level from the selected entry.
        /// </summary>
        public ChannelAssignmentForm(IPWSetup powerWizardSetup)
        {
            InitializeComponent();

            //Set channel assignment detail selection
            cmbDetail.Items.Add(new ComboBoxChannelAssignmentDetailFormatter(ChannelAssignmentDetail.None, Properties.Resources.IDS_SORT_MAINFRAME));
            cmbDetail.Items.Add(new ComboBoxChannelAssignmentDetailFormatter(ChannelAssignmentDetail.Component, Properties.Resources.IDS_SORT_COMPONENT));
            cmbDetail.Items.Add(new ComboBoxChannelAssignmentDetailFormatter(ChannelAssignmentDetail.Connector, Properties.Resources.IDS_SORT_CONNECTOR));
            // Index 0 is the None entry, so the dialog opens on the single merged list without
            // groups.
            cmbDetail.SelectedIndex = 0;
            ComboBoxChannelAssignmentDetailFormatter cbcadf = cmbDetail.SelectedItem as ComboBoxChannelAssignmentDetailFormatter;
            // This first fill uses the parameter directly, because the field is only assigned on
            // the next line.
            FillChannelAssignment(powerWizardSetup, cbcadf.Value);

            SetPowerWizardSetup(powerWizardSetup);

            HookUIControls();

            // Releases the setup reference and detaches the control handlers once the form is
            // gone.
            this.Disposed += OnDisposed;
        }

        #endregion

        #region Private Methods

        private void OnDisposed(object sender, EventArgs e)
        {
            SetPowerWizardSetup(null);
            UnhookUIControls();
        }

        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;
        }

        /// <summary>
        /// Rebuilds the list view from scratch. One tree is passed by ref into the per-connector
        /// overload and filled there, and the detail level decides when it is reset and printed. In
        /// None mode it is never reset, so every block merges into one tree that is printed after
        /// the loop. In Component mode it is reset per block and printed as that block's group. In
        /// Connector mode the overload resets and prints it per connector, so this method prints
        /// nothing itself.
        /// </summary>
        private void FillChannelAssignment(IPWSetup powerWizardSetup, ChannelAssignmentDetail channelAssignmentDetail)
        {
            // Items and groups are both cleared so that switching the detail level leaves no stale
            // rows or empty groups behind.
            lvChannelAssignment.Items.Clear();
            lvChannelAssignment.Groups.Clear();

            // A missing setup, diagram or block list leaves the list view empty.
            var blocks = powerWizardSetup?.Diagram?.Blocks;
            if (blocks == null)
                return;

            //Get all channelgroups with slow sample rate
            List<ICtrlChannelGroup> slowSampleRateChannelGroups = GetSlowSampleRateChannelGroups(powerWizardSetup?.Diagram?.SortedMeasurementPoints);

            var pwBlockList = new List<IPWBlock>(blocks);
            SortedDictionary<string, SortedDictionary<string, SortedDictionary<string, Tuple<string,string,string>>>> channelAssignment = null;

            foreach (IPWBlock block in pwBlockList)
            {
                if (channelAssignmentDetail == ChannelAssignmentDetail.Component)
                {
                    // Resetting per block keeps each block's channels out of the next block's
                    // group; the overload creates a new tree only when a connector has channels.
                    channelAssignment = null;
                }
                var inputConnectors = block?.Inputs;
                if (inputConnectors != null)
                {
                    List<IPWBlockConnector> bcList = new List<IPWBlockConnector>(inputConnectors);
                    FillChannelAssignment(bcList, ref channelAssignment, channelAssignmentDetail, slowSampleRateChannelGroups);
                }

                var outputConnectors = block?.Outputs;
                if (outputConnectors != null)
                {
                    List<IPWBlockConnector> bcList = new List<IPWBlockConnector>(outputConnectors);
                    FillChannelAssignment(bcList, ref channelAssignment, channelAssignmentDetail, slowSampleRateChannelGroups);
                }

                // A null tree here means no connector of the block had a measurement point with
                // channels, so no group is added for it.
                if (channelAssignment != null && channelAssignmentDetail == ChannelAssignmentDetail.Component)
                {
                    if (channelAssignment.Count > 0)
                    {
                        ListViewGroup group = new ListViewGroup(block?.Name ?? "");
                        lvChannelAssignment.Groups.Add(group);

                        foreach (var kvp in channelAssignment)
                        {
                            // Each row is added to the list view and also attached to the block's
                            // group. Component rows are indented by 5 spaces and channel rows by
                            // 10 spaces, which gives the tree look in a flat list.
                            group.Items.Add(lvChannelAssignment.Items.Add(kvp.Key ?? ""));
                            foreach (var kvpDict in kvp.Value)
                            {
                                group.Items.Add(lvChannelAssignment.Items.Add("     " + kvpDict.Key));
                                foreach (var kvpChannel in kvpDict.Value)
                                {
                                    // The cells follow the designer's column order: channel name,
                                    // channel user name, formula name, then sensor.
                                    var lvi = new ListViewItem(new string[] { "          " + kvpChannel.Key, kvpChannel.Value.Item1, kvpChannel.Value.Item2, kvpChannel.Value.Item3 });
                                    group.Items.Add(lvChannelAssignment.Items.Add(lvi));
                                }                             
                            }
                        }
                    }
                }
            }
            // None mode prints the tree merged over all blocks as plain rows with no groups.
            if (channelAssignmentDetail == ChannelAssignmentDetail.None && channelAssignment != null)
            {
                foreach (var kvp in channelAssignment)
                {
                    ListViewItem lv = lvChannelAssignment.Items.Add(kvp.Key ?? "");
                    foreach (var kvpDict in kvp.Value)
                    {
                        lvChannelAssignment.Items.Add("     " + kvpDict.Key);
                        foreach (var kvpChannel in kvpDict.Value)
                        {
                            var lvi = new ListViewItem(new string[] { "          " + kvpChannel.Key, kvpChannel.Value.Item1, kvpChannel.Value.Item2, kvpChannel.Value.Item3 });
                            lvChannelAssignment.Items.Add(lvi);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges the in-use channels of each connector's measurement point into the shared tree,
        /// which is created on first need. Connectors without a measurement point or without a
        /// channel list are skipped. In Connector mode it also prints a group per connector.
        /// </summary>
        private void FillChannelAssignment( IReadOnlyList<IPWBlockConnector> blockConnectors,
                                            ref SortedDictionary<string, SortedDictionary<string, SortedDictionary<string, Tuple<string, string, string>>>> channelAssignment, 
                                            ChannelAssignmentDetail channelAssignmentDetail,
                                            List<ICtrlChannelGroup> slowSampleRateChannelGroups)
        {
            if (blockConnectors == null)
            {
                return;
            }
            foreach (IPWBlockConnector bc in blockConnectors)
            {
                if (channelAssignmentDetail == ChannelAssignmentDetail.Connector)
                {
                    // In Connector mode each connector starts a fresh tree, so its group shows
                    // only its own channels.
                    channelAssignment = null;
                }
                IPWMeasurementPoint measurementPoint = bc?.MeasurementPoint;
                if (measurementPoint == null)
                {
                    continue; 
                }
                var channels = measurementPoint.MeasurementMethod?.ConfigSetup?.ConfigSetupInfo?.Channels;
                if (channels == null)
                {
                    continue; 
                }
                if (channelAssignment == null)
                {
                    channelAssignment = new SortedDictionary<string, SortedDictionary<string, SortedDictionary<string, Tuple<string, string, string>>>>();
                }

                foreach (IPWChannel ch in channels)
                {
                    // Channels not marked in use are left out of the listing.
                    if (ch != null && ch.InUse)
                    {
                        string identifier = ch?.Identification?.Identifier;
                        var mainFrame = string.Empty;
                        var componentName = string.Empty;
                        var channelName = identifier;

                        // The identifier is split on '~': "A~B~C" gives mainframe A, component B
                        // and channel C. "A" alone gives mainframe A, an empty component and
                        // channel name "A". Any segments after the third are ignored.
                        if (!string.IsNullOrEmpty(identifier))
                        {
                            string[] splitIdentifier = identifier.Split('~');
                            if (splitIdentifier.Length > 0)
                            {
                                mainFrame = splitIdentifier[0];
                            }
                            if (splitIdentifier.Length > 1)
                            {
                                componentName = splitIdentifier[1];
                                // The slow-rate check works per measurement method, so every
                                // channel of this connector gets the suffix. The suffixed name is
                                // a separate component key from the plain one.
                                if (PartOfSlowSampleRateChannelGroups(slowSampleRateChannelGroups, bc?.MeasurementPoint?.MeasurementMethod))
                                {
                                    componentName += " (" + Properties.Resources.IDS_SLOWRATE + ")";
                                }
                            }
                            if (splitIdentifier.Length > 2)
                            {
                                channelName = splitIdentifier[2];
                            }
                        }
                        if (!channelAssignment.ContainsKey(mainFrame))
                        {
                            channelAssignment.Add(mainFrame, new SortedDictionary<string, SortedDictionary<string, Tuple<string, string, string>>>());
                        }
                        var componentNameDict = channelAssignment[mainFrame];

                        if (!componentNameDict.ContainsKey(componentName))
                        {
                            componentNameDict.Add(componentName, new SortedDictionary<string, Tuple<string, string, string>>());
                        }
                        var channelAssignmentDict = componentNameDict[componentName];

                        // The first channel stored under a given mainframe, component and channel
                        // name wins, and later duplicates are dropped. In None mode this applies
                        // across all blocks.
                        if (!channelAssignmentDict.ContainsKey(channelName))
                        {
                            string dbName = measurementPoint.Identifier;
                            // The last dot-separated part of the user name is the lookup key:
                            // "X.Y.Z" gives "Z". A formula name is shown as the measurement point
                            // identifier plus "." plus the formula, and stays empty when there is
                            // no entry or the entry is empty.
                            string[] dbUsername = ch.UserName?.Split(new[] { '.' });
                            var pwUsername = "";
                            if (dbUsername != null && dbUsername.Length > 0)
                            {
                                pwUsername = dbUsername[dbUsername.Length - 1];
                            }
                            var pwUserFormulaName = "";
                            if (measurementPoint.UserDefinedFormulaNames.ContainsKey(pwUsername) && !string.IsNullOrEmpty(measurementPoint.UserDefinedFormulaNames[pwUsername]))
                            {
                                pwUserFormulaName = dbName + "." + measurementPoint.UserDefinedFormulaNames[pwUsername];
                            }

                            channelAssignmentDict.Add(channelName, new Tuple<string, string, string>(ch.UserName, pwUserFormulaName, ch.Sensor));
                        }
                    }
                }
                // The group title is the block name and the connector name joined by a dot.
                if (channelAssignmentDetail == ChannelAssignmentDetail.Connector)
                {
                    if (channelAssignment.Count > 0)
                    {
                        ListViewGroup group = new ListViewGroup(bc?.Block?.Name + "." + bc?.Name);
                        lvChannelAssignment.Groups.Add(group);

                        foreach (var kvp in channelAssignment)
                        {
                            group.Items.Add(lvChannelAssignment.Items.Add(kvp.Key ?? ""));
                            foreach (var kvpDict in kvp.Value)
                            {
                                group.Items.Add(lvChannelAssignment.Items.Add("     " + kvpDict.Key));
                                foreach (var kvpChannel in kvpDict.Value)
                                {
                                    var lvi = new ListViewItem(new string[] { "          " + kvpChannel.Key, kvpChannel.Value.Item1, kvpChannel.Value.Item2, kvpChannel.Value.Item3 });
                                    group.Items.Add(lvChannelAssignment.Items.Add(lvi));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the distinct channel groups of all channels whose measurement method lists the
        /// bearing orbit optional formula. A null input gives an empty list, and a group already in
        /// the result is not added again.
        /// </summary>
        private List<ICtrlChannelGroup> GetSlowSampleRateChannelGroups(IReadOnlyList<IPWMeasurementPoint> measurementPoints)
        {
            List<ICtrlChannelGroup> result = new List<ICtrlChannelGroup>();
            if (measurementPoints != null)
            {
                foreach (IPWMeasurementPoint measurementPoint in measurementPoints)
                {
                    if (measurementPoint?.MeasurementMethod?.OptionalFormulas?.Contains(PWOptionalFormulas.BEARING_ORBIT) == true)
                    {
                        var channels = measurementPoint?.MeasurementMethod?.ConfigSetup?.ConfigSetupInfo?.Channels;
                        if (channels != null)
                        {
                            foreach (IPWChannel ch in channels)
                            {
                                ICtrlChannelGroup ccGrp = ch?.ChannelGroup;
                                if (ccGrp != null && !result.Contains(ccGrp))
                                {
                                    result.Add(ccGrp);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true as soon as any channel of the method belongs to one of the given groups,
        /// and false when the method or its channel list is missing.
        /// </summary>
        private bool PartOfSlowSampleRateChannelGroups(List<ICtrlChannelGroup> slowSampleRateGroups, IPWMeasurementMethod measurementMethod)
        {
            var channels = measurementMethod?.ConfigSetup?.ConfigSetupInfo?.Channels;
            if (channels == null)
            {
                return false;
            }
            foreach (IPWChannel ch in channels)
            {
                ICtrlChannelGroup ccGrp = ch?.ChannelGroup;
                if (ccGrp != null && slowSampleRateGroups.Contains(ccGrp))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prints the list view as text only, shrunk to fit the page. The header, list header and
        /// cell formats all use the list view's font, no wrapping and black borders. The using
        /// block disposes the printer after the preview or the print dialog closes.
        /// </summary>
        private void PrintChannelAssignment(bool preview)
        {
            using (BrightIdeasSoftware.ListViewPrinter printer = new BrightIdeasSoftware.ListViewPrinter())
            {
                printer.ListView = lvChannelAssignment;
                printer.IsTextOnly = true;
                printer.IsShrinkToFit = true;
                printer.ListHeaderFormat.Font = lvChannelAssignment.Font;
                printer.ListHeaderFormat.CanWrap = false;
                printer.ListHeaderFormat.TopBorderColor = System.Drawing.Color.Black;
                printer.ListHeaderFormat.BottomBorderColor = System.Drawing.Color.Black;
                printer.ListHeaderFormat.LeftBorderColor = System.Drawing.Color.Black;
                printer.ListHeaderFormat.RightBorderColor = System.Drawing.Color.Black;
                printer.HeaderFormat.Font = lvChannelAssignment.Font;
                printer.HeaderFormat.CanWrap = false;
                printer.HeaderFormat.TopBorderColor = System.Drawing.Color.Black;
                printer.HeaderFormat.BottomBorderColor = System.Drawing.Color.Black;
                printer.HeaderFormat.LeftBorderColor = System.Drawing.Color.Black;
                printer.HeaderFormat.RightBorderColor = System.Drawing.Color.Black;
                printer.CellFormat.Font = lvChannelAssignment.Font;
                printer.CellFormat.CanWrap = false;
                printer.CellFormat.TopBorderColor = System.Drawing.Color.Black;
                printer.CellFormat.BottomBorderColor = System.Drawing.Color.Black;
                printer.CellFormat.LeftBorderColor = System.Drawing.Color.Black;
                printer.CellFormat.RightBorderColor = System.Drawing.Color.Black;
                if (preview)
                {
                    printer.PrintPreview();
                }
                else
                {
                    printer.PrintWithDialog();
                }
            }
        }

        #endregion

        #region Protected Methods

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Modifier bits are masked off, so Escape together with Shift or Ctrl also closes the
            // dialog.
            Keys key = (keyData & Keys.KeyCode);

            if (key == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                // Returning true marks the key as handled, so the base class does not process it
                // further.
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        #endregion

        #region UI Event Handler

        /// <summary>
        /// This list must stay in step with UnhookUIControls, which removes the same three handlers
        /// on dispose.
        /// </summary>
        private void HookUIControls()
        {
            this.btnPrint.Click += this.btnPrint_Click;
            this.btnPrintPreview.Click += this.btnPrintPreview_Click;
            this.cmbDetail.SelectionChangeCommitted += this.cmbDetail_SelectionChangeCommitted;
        }

        private void UnhookUIControls()
        {
            this.btnPrint.Click -= this.btnPrint_Click;
            this.btnPrintPreview.Click -= this.btnPrintPreview_Click;
            this.cmbDetail.SelectionChangeCommitted -= this.cmbDetail_SelectionChangeCommitted;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            PrintChannelAssignment(false);
        }

        private void btnPrintPreview_Click(object sender, EventArgs e)
        {
            PrintChannelAssignment(true);
        }

        /// <summary>
        /// Rebuilds the list for the newly committed detail level from the setup stored in the
        /// constructor.
        /// </summary>
        private void cmbDetail_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBoxChannelAssignmentDetailFormatter cbcadf = cmbDetail.SelectedItem as ComboBoxChannelAssignmentDetailFormatter;
            FillChannelAssignment(_powerWizardSetup, cbcadf.Value);
        }

        #endregion
    }

    /// <summary>
    /// Combo box entry that pairs a detail level with its display text; the combo shows ToString,
    /// and the code reads Value back from the selected entry.
    /// </summary>
    internal class ComboBoxChannelAssignmentDetailFormatter
    {
        public ComboBoxChannelAssignmentDetailFormatter(ChannelAssignmentDetail channelAssignmentDetail, string userFriendlyText)
        {
            Value = channelAssignmentDetail;
            UserFriendlyText = userFriendlyText;
        }

        internal ChannelAssignmentDetail Value { get; set; }

        internal string UserFriendlyText { get; set; }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }
}
