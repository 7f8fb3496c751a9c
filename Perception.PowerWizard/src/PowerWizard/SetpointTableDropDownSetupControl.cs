/*
 * Lets the user pick a setpoint set in a combo box and offers that set's value names as data
 * sources in the tree inherited from DataProviderDropDownSetupControl. InitSettings refills and
 * reselects the combo from SetpointsCollectionManager.Instance while its handlers are detached,
 * then reattaches them. A committed selection writes the chosen identifier into the
 * IPWSetpointTableSetup, or an empty string for the "none" entry, and runs InitSettings again,
 * which rebuilds both the combo and the data sources. ComboBoxSetpointsFormatter wraps one set, or
 * null for "none", and shows its identifier as its text.
 */
using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    internal class SetpointTableDropDownSetupControl : DataProviderDropDownSetupControl
    {
        private Panel pnlTraces;
        private ToolTip toolTip;
        private IContainer components;
        private Panel pnlStyle;
        private ComboBox cmbSetpoints;
        private global::Perception.Controls.Extended_Controls.TransparentLinedLabel tllSetpoints;
        private global::Perception.Controls.Extended_Controls.TransparentLinedLabel tllChannels;
        IPWSetpointTableSetup _setpointTableSetup;

        public SetpointTableDropDownSetupControl() : this(null) { }
        private bool _setpointsIdentifierEnabled = true;

        /// <summary>
        /// InitUI must follow InitializeComponent, because it attaches tooltips to the controls
        /// created there.
        /// </summary>
        public SetpointTableDropDownSetupControl(IPWSetpointTableSetup setpointTableSetup) : base(setpointTableSetup.DataProvidersSetup, null)
        {
            InitializeComponent();
            _setpointTableSetup = setpointTableSetup;
            InitUI();
        }
        /// <summary>
        /// The handlers are detached while the combo is refilled and reselected. With no setup, the
        /// method returns after base.InitSettings and leaves the combo untouched.
        /// </summary>
        protected override void InitSettings()
        {
            base.InitSettings();
            if (_setpointTableSetup == null)
                return;
            UnhookUIControls();
            FillSetpointsUI(SetpointsCollectionManager.Instance.Setpoints, _setpointTableSetup.SetpointsIdentifier);
            SetSetpointsUI(_setpointTableSetup.SetpointsIdentifier);
            HookUIControls();
        }
        protected override void HookUIControls()
        {
            base.HookUIControls();
            cmbSetpoints.SelectionChangeCommitted += cmbSetpoints_SelectionChangeCommitted;
        }
        protected override void UnhookUIControls()
        {
            base.UnhookUIControls();
            cmbSetpoints.SelectionChangeCommitted -= cmbSetpoints_SelectionChangeCommitted;
        }
        /// <summary>
        /// The source argument is not used; the list comes only from the current setpoints
        /// identifier. Value names become providers, and later duplicates under
        /// DataProviderComparor(false) are dropped. An empty or unknown identifier gives an empty
        /// list.
        /// </summary>
        protected override IReadOnlyList<IPWDataProvider> GetAvailableDataProviders(IPWDataProvidersSource dataProvidersSource)
        {
            List<IPWDataProvider> dataProviders = new List<IPWDataProvider>();
            if (!string.IsNullOrEmpty(_setpointTableSetup.SetpointsIdentifier))
            {
                ISetpoints setpoints = GetSetpointsByIdentifier(_setpointTableSetup.SetpointsIdentifier);
                if (setpoints != null)
                {
                    IReadOnlyList<object> valueNames = setpoints.ValueNamesProvider.Items;
                    foreach (object o in valueNames)
                    {
                        IPWDataProvider dataProvider = o as IPWDataProvider;
                        dataProvider = dataProvider ?? new SetpointValueDataProvider(o.ToString(), string.Empty);
                        if (!dataProviders.Contains(dataProvider, new DataProviderComparor(false)))
                        {
                            dataProviders.Add(dataProvider);
                        }
                    }
                }
            }
            return dataProviders;
        }
        /// <summary>
        /// Ordinal, case-sensitive match; the first set found wins, and null means no loaded set
        /// has the identifier.
        /// </summary>
        ISetpoints GetSetpointsByIdentifier(string setpointsIdentifier)
        {
            IReadOnlyList<ISetpoints> setpointSets = SetpointsCollectionManager.Instance.Setpoints;
            foreach (ISetpoints setpointsSet in setpointSets)
            {
                if (string.Equals(setpointsSet.Identifier, setpointsIdentifier))
                {
                    return setpointsSet;
                }
            }
            return null;
        }
        /// <summary>
        /// The combo is editable only when the control is read-write and SetpointsIdentifierEnabled
        /// are both true.
        /// </summary>
        protected override void SetReadOnly()
        {
            base.SetReadOnly();
            cmbSetpoints.Enabled = IsReadWrite() && SetpointsIdentifierEnabled;
        }
        private void InitUI()
        {
            toolTip.SetToolTip(tllSetpoints, Properties.Resources.IDS_TOOLTIP_SETPOINT_TABLE_SETPOINTS);
            toolTip.SetToolTip(cmbSetpoints, Properties.Resources.IDS_TOOLTIP_SETPOINT_TABLE_SETPOINTS);
            toolTip.SetToolTip(tllChannels, Properties.Resources.IDS_TOOLTIP_SETPOINT_TABLE_CHANNELS);
        }
        /// <summary>
        /// A "none" entry is always added. An identifier that no loaded set has is added as a plain
        /// string so it can still be shown. Sorted then orders all items by their text: sets B and
        /// A with identifier X give A, B, X and the "none" text, in alphabetical order.
        /// </summary>
        private void FillSetpointsUI(IReadOnlyList<ISetpoints> setpoints, string setpointsIdentifier)
        {
            this.InvokeOnUI(() => {
                cmbSetpoints.Items.Clear();
                cmbSetpoints.Items.Add(new ComboBoxSetpointsFormatter(null));
                bool identifierExists = string.IsNullOrEmpty(setpointsIdentifier);
                foreach (ISetpoints setpointsSet in setpoints)
                {
                    cmbSetpoints.Items.Add(new ComboBoxSetpointsFormatter(setpointsSet));
                    identifierExists |= string.Equals(setpointsSet.Identifier, setpointsIdentifier);
                }
                if (!identifierExists)
                {
                    cmbSetpoints.Items.Add(setpointsIdentifier);
                }
                cmbSetpoints.Sorted = true;
            });
        }
        /// <summary>
        /// The first item whose text equals the identifier is selected. For an empty identifier,
        /// the formatter with a null Value, the "none" entry, is selected. If nothing matches, the
        /// current selection is left as it is.
        /// </summary>
        private void SetSetpointsUI(string setpointsIdentifier)
        {
            this.InvokeOnUI(() => {
                foreach (object o in cmbSetpoints.Items)
                {
                    if (string.Equals(setpointsIdentifier, o.ToString()))
                    {
                        cmbSetpoints.SelectedItem = o;
                        break;
                    }
                    ComboBoxSetpointsFormatter comboBoxItem = o as ComboBoxSetpointsFormatter;
                    if (string.IsNullOrEmpty(setpointsIdentifier))
                    {
                        if (comboBoxItem?.Value == null)
                        {
                            cmbSetpoints.SelectedItem = o;
                            break;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Picking the plain-string entry for an unknown identifier is ignored, because it is not a
        /// formatter. For a real set, UserFriendlyText is its Identifier.
        /// </summary>
        private void cmbSetpoints_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (!(cmbSetpoints.SelectedItem is ComboBoxSetpointsFormatter comboBoxItem)) return;
            if (comboBoxItem.Value == null)
            {
                _setpointTableSetup.SetpointsIdentifier = string.Empty;
            }
            else
            {
                _setpointTableSetup.SetpointsIdentifier = comboBoxItem.UserFriendlyText;
            }
            InitSettings();
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetpointTableDropDownSetupControl));
            pnlTraces = new Panel();
            tllChannels = new global::Perception.Controls.Extended_Controls.TransparentLinedLabel();
            toolTip = new ToolTip(components);
            pnlStyle = new Panel();
            cmbSetpoints = new ComboBox();
            tllSetpoints = new global::Perception.Controls.Extended_Controls.TransparentLinedLabel();
            pnlTraces.SuspendLayout();
            pnlStyle.SuspendLayout();
            SuspendLayout();
            tvDataSources.LineColor = System.Drawing.Color.Black;
            resources.ApplyResources(tvDataSources, "tvDataSources");
            resources.ApplyResources(pnlTraces, "pnlTraces");
            pnlTraces.Controls.Add(tllChannels);
            pnlTraces.Name = "pnlTraces";
            resources.ApplyResources(tllChannels, "tllChannels");
            tllChannels.Name = "tllChannels";
            resources.ApplyResources(pnlStyle, "pnlStyle");
            pnlStyle.Controls.Add(cmbSetpoints);
            pnlStyle.Controls.Add(tllSetpoints);
            pnlStyle.Name = "pnlStyle";
            resources.ApplyResources(cmbSetpoints, "cmbSetpoints");
            cmbSetpoints.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSetpoints.FormattingEnabled = true;
            cmbSetpoints.Name = "cmbSetpoints";
            resources.ApplyResources(tllSetpoints, "tllSetpoints");
            tllSetpoints.Name = "tllSetpoints";
            resources.ApplyResources(this, "$this");
            Controls.Add(pnlTraces);
            Controls.Add(pnlStyle);
            Name = "SetpointTableDropDownSetupControl";
            Controls.SetChildIndex(pnlStyle, 0);
            Controls.SetChildIndex(pnlTraces, 0);
            Controls.SetChildIndex(tvDataSources, 0);
            pnlTraces.ResumeLayout(false);
            pnlStyle.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
        
        /// <summary>
        /// Same pattern as in the map control: only a real change updates the combo's enabled
        /// state.
        /// </summary>
        internal bool SetpointsIdentifierEnabled
        {
            get => _setpointsIdentifierEnabled;
            set
            {
                if (_setpointsIdentifierEnabled == value)
                    return;
                _setpointsIdentifierEnabled = value;
                SetReadOnly();
            }
        }
    }
    /// <summary>
    /// ToString returns UserFriendlyText, which the combo uses for display and sorting and
    /// SetSetpointsUI uses for matching; a null set shows the localized "none" text.
    /// </summary>
    internal class ComboBoxSetpointsFormatter
    {
        public ComboBoxSetpointsFormatter(ISetpoints setpoints)
        {
            Value = setpoints;
            UserFriendlyText = GetName(setpoints);
        }

        string GetName(ISetpoints setpoints)
        {
            if (setpoints == null)
            {
                return Properties.Resources.IDS_NONE;
            }
            return setpoints.Identifier;
        }

        internal ISetpoints Value { get; set; }
        internal string UserFriendlyText { get; set; }

        public override string ToString() => UserFriendlyText;
    }
}
