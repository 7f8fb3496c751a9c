/*
 * Edits a DQ0 settings object in a modal dialog. The constructor copies the incoming IDQ0Settings
 * into the form's internal properties, and InitUI then pushes those properties into the controls.
 * InitUI must run after InitValues because it reads only the properties. Each change to the
 * reference-angle option, the angle combos or the compute check boxes reruns ValidateSettings,
 * which recomputes IsInvalidSetup and the InvalidSetupReason flags and refreshes the warning
 * icons. On OK, btnOk_Click copies the control values back into the properties and into the chosen
 * connector and channel objects; _settings itself is only read, so the caller takes the results
 * from the properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Controls.Generic.Help;
using Perception.Interfaces.Help;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Win32;
using Perception.Core.ExtensionMethods;
namespace Perception.PowerWizard
{
    public partial class DQ0Setup : Form
    {
        #region Private Fields

        /// <summary>
        /// Names of the other-angle formulas, in the order of AllOtherFormulas; cbbOtherAngles is
        /// bound to these strings, and OK maps a name back to its formula by name, so with
        /// duplicate names the first match wins.
        /// </summary>
        private readonly List<string> _userFormulas = new List<string>();
        /// <summary>
        /// Source of the initial values; it is read only in InitValues.
        /// </summary>
        private readonly IDQ0Settings _settings;

        #endregion

        #region Constructor

        /// <summary>
        /// identifier is formatted into the caption resource; InitializeComponent must come first
        /// so the controls exist before InitValues and InitUI use them.
        /// </summary>
        public DQ0Setup(IDQ0Settings cachedDQ0Settings, string identifier)
        {
            InitializeComponent();
            _settings = cachedDQ0Settings;
            Text = string.Format(Resources.IDS_CAPTION_DQ0_SETUP, identifier);
            InitValues();
            InitUI();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Recomputed by every ValidateSettings call; btnOk_Click does not consult it, so the
        /// dialog can close with OK while this is true.
        /// </summary>
        internal bool IsInvalidSetup { get; set; }
        internal bool IsMechanicalReferenceAngle { get; set; }
        internal IMechanicalConnectorProperties SelectedMechanicalConnector { get; set; }
        internal IReadOnlyList<IMechanicalConnectorProperties> AllMechanicalConnectors { get; set; }
        internal IReadOnlyList<IPWFormulaOperation> AllOtherFormulas { get; set; }
        internal IPWFormulaOperation SelectedOtherFormula { get; set; }
        internal bool AlignAxis { get; set; }
        internal bool ComputeDQVoltages { get; set; }
        internal bool ComputeDQCurrents { get; set; }
        internal bool ComputeZeroVoltages { get; set; }
        internal bool ComputeZeroCurrents { get; set; }
        internal bool ComputeMean { get; set; }
        /// <summary>
        /// Flag set; ValidateSettings sets or clears only NoUserSelection and NothingComputed, can
        /// only clear MissingTiming and NoDigitalSpeed, and never touches NoUserAngle, which
        /// therefore comes only from the settings.
        /// </summary>
        internal InvalidDQ0SetupReason InvalidSetupReason { get; set; }

        #endregion

        #region Private Methods

        private void InitValues()
        {
            IsMechanicalReferenceAngle = _settings.IsMechanicalReferenceAngle;
            IsInvalidSetup = _settings.IsInvalidSetup;
            AllMechanicalConnectors = _settings.ValidMechanicalConnectors;
            AllOtherFormulas = _settings.AllOtherAngleFormulas;
            InvalidSetupReason = _settings.InvalidSetupReason;
            SelectedMechanicalConnector = _settings.SelectedMechanicalConnectorProperties;
            SelectedOtherFormula = _settings.SelectedOtherFormula;
            AlignAxis = _settings.AlignAxis;
            ComputeDQVoltages = _settings.ComputeDQVoltages;
            ComputeDQCurrents = _settings.ComputeDQCurrents;
            ComputeZeroVoltages = _settings.ComputeZeroVoltages;
            ComputeZeroCurrents = _settings.ComputeZeroCurrents;
            ComputeMean = _settings.ComputeMean;
        }

        /// <summary>
        /// Setting Checked on the radio and check boxes raises their CheckedChanged handlers, so
        /// ValidateSettings may run before the combos are bound; the final call at the end settles
        /// the state.
        /// </summary>
        private void InitUI()
        {
            pbMech.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
            pbOther.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);

            toolTip1.SetToolTip(pbMech, Resources.IDS_DQ0_INFO_TOOLTIP_MECHANICAL_ANGLE);
            toolTip1.SetToolTip(pbOther, Resources.IDS_DQ0_INFO_TOOLTIP_OTHER_ANGLE);

            rbMechAngle.Checked = IsMechanicalReferenceAngle;
            rbOther.Checked = !rbMechAngle.Checked;

            // Bind the collections
            var allConnectors = AllMechanicalConnectors?.Select(m => m.MechanicalConnector).ToList();
            // When AllMechanicalConnectors is null the data source is null and the combo stays
            // empty; items are shown by their Identifier property.
            cbbMechAngles.DataSource = allConnectors;
            cbbMechAngles.DisplayMember = "Identifier";

            if (AllOtherFormulas != null)
            {
                foreach (IPWFormulaOperation f in AllOtherFormulas)
                {
                    _userFormulas.Add(f.Name);
                }
                // Bound only when formulas exist, otherwise the combo keeps no items.
                cbbOtherAngles.DataSource = _userFormulas;
            }

            // The designer minimum is 1, so pole pairs may be any value from 1 upward; raising the
            // maximum keeps a large PolePairs from throwing when assigned below.
            nudPolePairs.Maximum = decimal.MaxValue;

            // Disable things based on availability
            if (AllMechanicalConnectors == null || AllMechanicalConnectors.Count == 0)
            {
                rbMechAngle.Enabled = false;
                cbbMechAngles.Enabled = false;
                nudPolePairs.Enabled = false;
                nudOffset.Enabled = false;
                lblOffAngle.Enabled = false;
                lblPolePairs.Enabled = false;
            }

            if (AllOtherFormulas == null || AllOtherFormulas.Count == 0)
            {
                rbOther.Enabled = false;
                cbbOtherAngles.Enabled = false;
            }

            // Select items and values
            if (SelectedMechanicalConnector != null)
            {
                // Selection succeeds only if this object is one of the bound connectors; the
                // offset must lie between 0 and 360, the range of nudOffset, or assigning it
                // throws.
                cbbMechAngles.SelectedItem = SelectedMechanicalConnector.MechanicalConnector;
                nudPolePairs.Value = SelectedMechanicalConnector.PolePairs;
                nudOffset.Value = (decimal)SelectedMechanicalConnector.OffsetAngle;
            }

            // Reset the combobox so that we can assign it to an empty entry
            cbbOtherAngles.SelectedItem = null;

            if (string.IsNullOrEmpty(SelectedOtherFormula?.Name))
            {
                // With no formula name, the placeholder text is sent through message 0x1703 to the
                // combo's native window; reading Handle creates that window if needed.
                IntPtr strPtr = Marshal.StringToHGlobalAuto(Resources.IDS_REFERENCE_ANGLE_PLACEHOLDER);
                User32.SendMessage(cbbOtherAngles.Handle, 0x1703, new IntPtr(0), strPtr);
            }
            else
            {
                // If the name is not among _userFormulas the selection stays null, which
                // ValidateSettings then reports as NoUserSelection when the other option is
                // active.
                cbbOtherAngles.SelectedItem = SelectedOtherFormula?.Name;
            }

            // Disable the controls of the option that is not selected
            if (IsMechanicalReferenceAngle)
            {
                cbbOtherAngles.Enabled = false;
            }
            else
            {
                cbbMechAngles.Enabled = false;
                nudPolePairs.Enabled = false;
                nudOffset.Enabled = false;
            }

            cbAlignAxis.Checked = AlignAxis;
            cbComputeDqCurrent.Checked = ComputeDQCurrents;
            cbComputeZeroCurrent.Checked = ComputeZeroCurrents;
            cbComputeDqVoltage.Checked = ComputeDQVoltages;
            cbComputeZeroVoltage.Checked = ComputeZeroVoltages;
            cbComputeMean.Checked = ComputeMean;

            // Shows the reasons as they came from the settings first; ValidateSettings then
            // adjusts the flags and calls SetErrorProvider again.
            SetErrorProvider();
            ValidateSettings();
        }

        /// <summary>
        /// Only the active option's provider shows an icon. Within each branch the first matching
        /// flag wins, for example MissingTiming|NoDigitalSpeed shows only the reference-pulse
        /// warning, and NoUserAngle|NoUserSelection shows only the no-user-angle warning. The
        /// output warning is independent of the option.
        /// </summary>
        private void SetErrorProvider()
        {
            if (rbMechAngle.Checked)
            {
                ClearErrorProvider(errorProvider2);
                if (InvalidSetupReason.HasFlag(InvalidDQ0SetupReason.MissingTiming))
                {
                    SetErrorProvidersUI(pbMech, errorProvider1, Resources.IDS_DQ0_WARNING_TOOLTIP_INVALIDREF_NOREFPULSE);
                }
                else if (InvalidSetupReason.HasFlag(InvalidDQ0SetupReason.NoDigitalSpeed))
                {
                    SetErrorProvidersUI(pbMech, errorProvider1, Resources.IDS_DQ0_WARNING_TOOLTIP_INVALIDREF_NODIGITALSPEED);
                }
                else
                {
                    ClearErrorProvider(errorProvider1);
                }
            }
            else
            {
                ClearErrorProvider(errorProvider1);
                if (InvalidSetupReason.HasFlag(InvalidDQ0SetupReason.NoUserAngle))
                {
                    SetErrorProvidersUI(pbOther, errorProvider2, Resources.IDS_DQ0_WARNING_TOOLTIP_INVALIDREF_NOUSERANGLE);
                }
                else if (InvalidSetupReason.HasFlag(InvalidDQ0SetupReason.NoUserSelection))
                {
                    SetErrorProvidersUI(pbOther, errorProvider2, Resources.IDS_DQ0_WARNING_TOOLTIP_INVALIDREF_SELECTED_REFANGLE);
                }
                else
                {
                    ClearErrorProvider(errorProvider2);
                }
            }

            // Check computed components
            if (InvalidSetupReason.HasFlag(InvalidDQ0SetupReason.NothingComputed))
            {
                SetErrorProvidersUI(lblOutputSettings, errorProvider3, Resources.IDS_DQ0_WARNING_TOOLTIP_COMPONET_NOT_SELECTED);
            }
            else
            {
                ClearErrorProvider(errorProvider3);
            }
        }

        /// <summary>
        /// Each provider is tied to one control here, with the icon drawn 5 pixels beside it.
        /// </summary>
        private void SetErrorProvidersUI(Control control, ErrorProvider errorProvider, string errorProviderText)
        {
            this.InvokeOnUI(() =>
            {
                errorProvider.Icon = Resources.Settings_warning_16x16;
                errorProvider.SetIconPadding(control, 5);
                errorProvider.SetError(control, errorProviderText);
            });
        }

        /// <summary>
        /// Clear removes every error on that provider, which is safe only because each provider
        /// serves one control.
        /// </summary>
        private void ClearErrorProvider(ErrorProvider errorProvider) => errorProvider.Clear();

        /// <summary>
        /// Example: other option checked, no formula chosen and all four compute boxes cleared
        /// gives IsInvalidSetup true and adds NoUserSelection|NothingComputed. A mechanical option
        /// with no connector sets IsInvalidSetup without adding a flag, so no icon follows from
        /// that case alone.
        /// </summary>
        private void ValidateSettings()
        {
            IsInvalidSetup = false;

            if (rbMechAngle.Checked && cbbMechAngles.SelectedItem == null)
            {
                IsInvalidSetup = true;
            }
            else if (cbbMechAngles.SelectedItem != null)
            {
                // Clears missing reference pulse - Invalid timing setup
                InvalidSetupReason &= ~InvalidDQ0SetupReason.MissingTiming;
                // Clears missing digital speed measurement
                InvalidSetupReason &= ~InvalidDQ0SetupReason.NoDigitalSpeed;
            }

            // Any selected connector clears the timing flags above even while the other option is
            // active.
            if (rbOther.Checked && cbbOtherAngles.SelectedItem == null)
            {
                IsInvalidSetup = true;
                InvalidSetupReason |= InvalidDQ0SetupReason.NoUserSelection;
            }
            else if (cbbOtherAngles.SelectedItem != null)
            {
                // Clears missing user selection of the reference angle
                InvalidSetupReason &= ~InvalidDQ0SetupReason.NoUserSelection;
            }

            // cbComputeMean is not part of this check, so mean alone still counts as nothing
            // computed.
            if (!cbComputeDqCurrent.Checked && !cbComputeDqVoltage.Checked && !cbComputeZeroCurrent.Checked && !cbComputeZeroVoltage.Checked)
            {
                IsInvalidSetup = true;
                InvalidSetupReason |= InvalidDQ0SetupReason.NothingComputed;
            }
            else
            {
                InvalidSetupReason &= ~InvalidDQ0SetupReason.NothingComputed;
            }

            SetErrorProvider();
        }

        #endregion
        #region Event Handlers

        #region User Clicks
        /// <summary>
        /// btnOk carries DialogResult.OK, so the form closes after this handler. Only the active
        /// option's selection is written; the other option's values are left as they were.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            IsMechanicalReferenceAngle = rbMechAngle.Checked;
            if (IsMechanicalReferenceAngle)
            {
                if (cbbMechAngles.SelectedItem is IPWMeasurementPoint selected)
                {
                    // An existing selection object is reused and updated in place; only when there
                    // is none is the matching entry looked up in AllMechanicalConnectors.
                    SelectedMechanicalConnector = SelectedMechanicalConnector ?? AllMechanicalConnectors?.FirstOrDefault(m => m.MechanicalConnector == selected);
                    SelectedMechanicalConnector.MechanicalConnector = selected;
                    SelectedMechanicalConnector.PolePairs = (int)nudPolePairs.Value;
                    SelectedMechanicalConnector.OffsetAngle = (double)nudOffset.Value;

                    var measMethod = (selected).MeasurementMethod;
                    // For digital speed measurement, pole pairs and offset are also written to the
                    // method and to the first digital speed channel, and only when that channel
                    // uses a reference pulse.
                    if (measMethod is IPWMechanicalMeasurementMethodDigitalSpeed)
                    {
                        var channelList = measMethod.ConfigSetup?.GetChannels(PWChannelType.DigitalSpeed);
                        if (channelList != null && channelList.Count > 0)
                        {
                            var channel = channelList[0] as IPWDigitalSpeedChannel;
                            if (channel.UseReferencePulse)
                            {
                                var digitalSpeedMethod = measMethod as IPWMechanicalMeasurementMethodDigitalSpeed;
                                digitalSpeedMethod.NrPolePairs = (int)nudPolePairs.Value;
                                channel.ReferencePulseAngleOffset = (double)nudOffset.Value;
                            }
                        }
                    }
                }
            }
            else
            {
                string selected = cbbOtherAngles.SelectedItem as string;
                // No match, or a null selection, leaves SelectedOtherFormula null.
                var formula = AllOtherFormulas?.Where(f => f.Name == selected).FirstOrDefault();
                SelectedOtherFormula = formula;
            }

            // The output flags are copied for either reference option.
            AlignAxis = cbAlignAxis.Checked;
            ComputeDQVoltages = cbComputeDqVoltage.Checked;
            ComputeDQCurrents = cbComputeDqCurrent.Checked;
            ComputeZeroCurrents = cbComputeZeroCurrent.Checked;
            ComputeZeroVoltages = cbComputeZeroVoltage.Checked;
            ComputeMean = cbComputeMean.Checked;
        }

        /// <summary>
        /// rbOther has no handler; because the two radios form a pair, checking rbOther unchecks
        /// rbMechAngle and this handler still runs.
        /// </summary>
        private void rbMechAngle_CheckedChanged(object sender, EventArgs e)
        {
            cbbMechAngles.Enabled = rbMechAngle.Checked;
            nudPolePairs.Enabled = rbMechAngle.Checked;
            nudOffset.Enabled = rbMechAngle.Checked;
            cbbOtherAngles.Enabled = !rbMechAngle.Checked;
            ValidateSettings();
        }

        /// <summary>
        /// If no connector entry matches, the up-down controls keep their previous values.
        /// </summary>
        private void cbbMechAngles_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // A ComboBox can't be bound two-way here, so the values are copied by hand
            var selected = cbbMechAngles.SelectedItem as IPWMeasurementPoint;
            if (selected != null)
            {
                var prop = AllMechanicalConnectors?.Where(m => m.MechanicalConnector == selected).FirstOrDefault();
                if (prop != null)
                {
                    nudPolePairs.Value = prop.PolePairs;
                    nudOffset.Value = (decimal)prop.OffsetAngle;
                }
            }
            ValidateSettings();
        }

        /// <summary>
        /// The selection is read only by ValidateSettings and later by OK.
        /// </summary>
        private void cbbOtherAngles_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ValidateSettings();
        }

        private void DQ0Setup_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            PerceptionHelp.OpenPerceptionHelpFile(ContextHelpTopicType.kTopicId_DQ0Settings);
        }

        /// <summary>
        /// cbComputeMean has no handler, matching its absence from the validation check.
        /// </summary>
        private void cbComputeDqCurrent_CheckedChanged(object sender, EventArgs e) => ValidateSettings();
        private void cbComputeZeroCurrent_CheckedChanged(object sender, EventArgs e) => ValidateSettings();
        private void cbComputeDqVoltage_CheckedChanged(object sender, EventArgs e) => ValidateSettings();
        private void cbComputeZeroVoltage_CheckedChanged(object sender, EventArgs e) => ValidateSettings();

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Masking with KeyCode drops modifier bits, so Escape with Shift or Ctrl also closes
            // the form.
            Keys key = (keyData & Keys.KeyCode);

            if (key == Keys.Escape) // Pressed escape
            {
                // Close the form.
                DialogResult = DialogResult.Cancel;
                Close();
                // Returning true marks the key as handled so the base class does not process it
                // again.
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        #endregion

        #endregion
    }
}
