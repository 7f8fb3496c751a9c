/*
 * Dialog that edits the electrical measurement-uncertainty settings, showing one hardware panel
 * per phase when the settings carry more than one CT calibration time. The base form handles the
 * ambient temperature fields, and OnLoad builds the phase panels. The field muElectricalHWSettings
 * holds the panel currently shown, and both the combo box handler and the property-change handler
 * act on it. A change to a panel's calibration time or share flag is spread to all panels and
 * re-runs the per-phase check, which puts a summary beside the combo box. Pressing OK collects
 * every panel's time and share flag into this form's own properties, revalidates and repaints the
 * owner.
 */
using Perception.MU.Interfaces;
using Perception.Controls.Generic.Help;
using Perception.Interfaces.Help;
using Perception.PowerWizard.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using System.ComponentModel;
using Perception.Core.ExtensionMethods;

namespace Perception.Sheets.PowerWizard.Controls.MU
{
    public partial class MUElectricalSettingsAll : MUHardwareSettingsBase, IMUUserSettingsElectrical
    {
        /// <summary>
        /// Handed to every phase panel through SetMUSettings, and the source of the initial
        /// calibration times.
        /// </summary>
        private readonly IMUUserSettingsElectrical m_muSettings;
        /// <summary>
        /// Overall settings whose ValidMUSettings flags CheckPhaseError reads; a warning there
        /// marks every phase as invalid.
        /// </summary>
        private IMUSettingsElectrical m_AllSettings;
        /// <summary>
        /// One panel per phase in phase order, index 0 being phase 1; in single-phase mode it holds
        /// only the designer's panel. ApplyData reads it in order, so this order sets the order of
        /// CTCalibrationTimes.
        /// </summary>
        private readonly List<MUElectricalHWSettings> m_PhaseSettingsList = new List<MUElectricalHWSettings>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MUElectricalSettingsAll"/> class.
        /// </summary>
        /// <param name="muSettings">The electrical MU settings.</param>
        public MUElectricalSettingsAll(IMUUserSettingsElectrical muSettings, string CaptionName, IMUSettingsElectrical AllSettings) : base(muSettings)
        {
            InitializeComponent();
            transpLinedLabel_HWSettings.LineColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_DARK_BLUE;
            transpLinedLabel_HWSettings.LineShadowColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_NAVY_BLUE;
                this.Text = "Measurement Uncertainty Settings of " + CaptionName;
            m_muSettings = muSettings;
            m_AllSettings = AllSettings;
            // OK only applies the data; the dialog closes because of the button's DialogResult set
            // in the designer.
            btnOk.Click += BtnOk_Click;
            HelpButtonClicked += MUElectricalSettingsAll_HelpButtonClicked;
            // Copied here because OnLoad picks the single- or multi-phase layout from its Count;
            // ApplyData later replaces it with the panels' values.
            CTCalibrationTimes = muSettings.CTCalibrationTimes;

            // The Disposed handler detaches the handlers this class attached, including the
            // per-phase PropertyChanged handlers.
            this.Disposed += MUElectricalSettingsAll_Disposed;
        }

        private void BtnOk_Click(object sender, System.EventArgs e)
        {
            ApplyData();
        }

        private void ComboBox_PhaseNumber_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Spreads the outgoing panel's share flag and time first, so a shared time typed there
            // is already on the next phase when it appears.
            SetSharedCalibrationTime(muElectricalHWSettings.ShareCalibrationTime, muElectricalHWSettings.CTCalibrationTime);
            muElectricalHWSettings.Hide();
            // Reassigning the field makes the newly shown panel the one that the share logic and
            // later property changes read from.
            muElectricalHWSettings = m_PhaseSettingsList[comboBox_PhaseNumber.SelectedIndex];
            muElectricalHWSettings.Show();
        }

        private void MUElectricalSettingsPhase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Values come from the shown panel rather than from sender; the phase warning is
                // then refreshed because validity may have changed.
                case nameof(muElectricalHWSettings.CTCalibrationTime):
                    {
                        SetSharedCalibrationTime(muElectricalHWSettings.ShareCalibrationTime, muElectricalHWSettings.CTCalibrationTime);

                        CheckPhaseError();
                        break;
                    }
                case nameof(muElectricalHWSettings.ShareCalibrationTime):
                    {
                        //if Share checkbox = true, set the calibrationtime to the rest
                        SetSharedCalibrationTime(muElectricalHWSettings.ShareCalibrationTime, muElectricalHWSettings.CTCalibrationTime);

                        CheckPhaseError();
                        break;
                    }

                default:
                    break;
            }
        }
        private void MUElectricalSettingsAll_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            PerceptionHelp.OpenPerceptionHelpFile(ContextHelpTopicType.SETTINGS_ELECTRICAL_MU);
        }

        private void MUElectricalSettingsAll_Disposed(object sender, EventArgs e)
        {
            btnOk.Click -= BtnOk_Click;
            comboBox_PhaseNumber.SelectedIndexChanged -= ComboBox_PhaseNumber_SelectedIndexChanged;
            foreach (var child in m_PhaseSettingsList)
            {
                child.PropertyChanged -= MUElectricalSettingsPhase_PropertyChanged;
            }
            HelpButtonClicked -= MUElectricalSettingsAll_HelpButtonClicked;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // show number of phases
            int height = 0;
            // Zero or one calibration time takes the single-phase branch, which reuses the
            // designer panel as phase 1.
            if (CTCalibrationTimes.Count > 1)
            {
                for (int i = 0; i < CTCalibrationTimes.Count; i++)
                {
                    // Combo items are phase numbers starting at 1, so SelectedIndex i matches
                    // m_PhaseSettingsList[i].
                    comboBox_PhaseNumber.Items.Add(i + 1);
                    m_PhaseSettingsList.Add(new MUElectricalHWSettings());
                    m_PhaseSettingsList[i].SetMUSettings(m_muSettings, m_AllSettings, i + 1);
                    m_PhaseSettingsList[i].Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    m_PhaseSettingsList[i].Location = new System.Drawing.Point(29, 126);
                    m_PhaseSettingsList[i].Name = "muElectricalHWSettings_" + (i).ToString();
                    m_PhaseSettingsList[i].TabIndex = 30;
                    m_PhaseSettingsList[i].AutoSize = true;
                    m_PhaseSettingsList[i].Size = new Size(transpLinedLabel_HWSettings.Width - 30,353);
                    m_PhaseSettingsList[i].Visible = false;
                    this.Controls.Add(m_PhaseSettingsList[i]);
                    // Child index 0 puts the panel at the front of the z-order, above the designer
                    // panel at the same location.
                    this.Controls.SetChildIndex(m_PhaseSettingsList[i], 0);
                    m_PhaseSettingsList[i].Hide();

                    m_PhaseSettingsList[i].PropertyChanged += MUElectricalSettingsPhase_PropertyChanged;
                    // Tracks the tallest panel so the form height fits the largest phase.
                    height = m_PhaseSettingsList[i].Height > height ? m_PhaseSettingsList[i].Height : height;
                }

                // The designer panel stays in Controls but hidden; the phase panels take its
                // place.
                muElectricalHWSettings.Hide();
                comboBox_PhaseNumber.SelectedIndex = 0;
                muElectricalHWSettings = m_PhaseSettingsList[0];
                muElectricalHWSettings.Show();
                // Subscribed only after the initial selection, so setting SelectedIndex to 0
                // doesn't run the handler, which would spread the hidden designer panel's share
                // flag and time onto the new panels.
                comboBox_PhaseNumber.SelectedIndexChanged += ComboBox_PhaseNumber_SelectedIndexChanged;

                CheckPhaseError();
            }
            else
            {
                transpLinedLabel_HWSettings.Text = "Hardware Settings";
                comboBox_PhaseNumber.Visible = false;

                // The list gets this single entry so that ApplyData and ValidateUserSettings work
                // the same way as with several phases.
                m_PhaseSettingsList.Add(muElectricalHWSettings);
                muElectricalHWSettings.SetMUSettings(m_muSettings, m_AllSettings, 1);
                height = muElectricalHWSettings.Height;
            }
            // For example, a panel at Y 126 whose tallest height is 353 gives 126 + 353 + 100 =
            // 579 pixels.
            this.Height = muElectricalHWSettings.Location.Y + height + 100;
        }


        protected override void ApplyData()
        {
            // base.ApplyData stores the temperatures and calls ValidateUserSettings, which
            // dispatches to the override below; the call further down repeats it once the
            // calibration values are stored.
            base.ApplyData();

            List<double> calTimes = new List<double>();
            // Starts false and becomes true when any panel shares; null flags are skipped, so the
            // result is never null.
            bool? sharedCalibrTime = false;
            foreach (var settingsData in m_PhaseSettingsList)
            {
                // One time per panel in list order; for example, phases with 10, 10 and 12 give
                // [10, 10, 12].
                calTimes.Add(settingsData.CTCalibrationTime);
                if (settingsData.ShareCalibrationTime.HasValue)
                {
                    if (settingsData.ShareCalibrationTime.Value)
                        sharedCalibrTime = true;
                }
            }

            CTCalibrationTimes = calTimes;
            ShareCalibrationTime = sharedCalibrTime;

            ValidateUserSettings();

            // Requires the dialog to have an Owner, otherwise this throws a
            // NullReferenceException; the owner is repainted to reflect the new settings.
            Owner.Invalidate();
        }

        protected override void ValidateUserSettings()
        {
            // Resets first because the base only clears and sets its own warningEnvSettings bit;
            // without the reset, a hardware warning from an earlier run would stay set.
            ValidMUUserSettings = MUErrors.ok;

            base.ValidateUserSettings();

            for (int i=0; i< m_PhaseSettingsList.Count;i++)
            {
                // Only the warningHWSettings bit is taken from the panels; their other flags don't
                // reach this form's result.
                if((m_PhaseSettingsList[i].ValidMUUserSettings & MUErrors.warningHWSettings) == MUErrors.warningHWSettings)
                    ValidMUUserSettings |= MUErrors.warningHWSettings;
            }
        }

        /// <summary>
        /// Sets the shared calibration time.
        /// </summary>
        private void SetSharedCalibrationTime(bool? ShareCalTime, double CalibrationTime)
        {
            // A null share flag leaves all panels untouched.
            if (!ShareCalTime.HasValue)
                return;

            // Checks only the shown panel; when its time can't be set, no panel is changed.
            if(!muElectricalHWSettings.IsCTCalibrationTimeSettable)
                return;

            for (int i = 0; i < m_PhaseSettingsList.Count; i++)
            {
                m_PhaseSettingsList[i].ShareCalibrationTime = ShareCalTime;
                // The share flag goes to every panel either way, but the time only when sharing is
                // on, so turning sharing off keeps each phase's own time.
                if(ShareCalTime.Value)
                    m_PhaseSettingsList[i].CTCalibrationTime = CalibrationTime;
            }
        }

        /// <summary>
        /// Checks the phase error.
        /// </summary>
        private void CheckPhaseError()
        {
            // Single-phase dialogs show no phase summary.
            if (m_PhaseSettingsList.Count == 1)
                return;

            List<string> invalidSettings = new List<string>();
            for (int i = 0; i < m_PhaseSettingsList.Count; i++)
            {
                // These overall warnings don't depend on i, so when any of them is set every phase
                // is listed.
                if (((m_AllSettings.ValidMUSettings & (MUErrors.warningReference | MUErrors.warningCurrent | MUErrors.warningShunt | MUErrors.warningCommon | MUErrors.warningGeneral)) > 0))
                {
                    invalidSettings.Add((i+1).ToString());
                }
                else if (m_PhaseSettingsList[i].ValidMUUserSettings != MUErrors.ok)
                {
                    invalidSettings.Add((i + 1).ToString());
                }
            }

            if (invalidSettings.Count > 0)
            {
                string errText;
                // Message forms: [2] gives "phase 2.", all n phases give "all phases.", and [1, 3,
                // 4] of 5 give "phases 1, 3 and 4.".
                if (invalidSettings.Count == 1)
                    errText = "Invalid or incomplete settings in phase " + invalidSettings[0] + ".";
                else if (invalidSettings.Count == CTCalibrationTimes.Count)
                    errText = "Invalid or incomplete settings in all phases.";
                else
                {
                    errText = "Invalid or incomplete settings in phases ";
                    // Joins all but the last number with ", ", leaving out the comma after the
                    // second-to-last. Trace for [1, 3, 4]: "1, ", then "3", then " and 4." is
                    // appended.
                    for (int i = 0; i < invalidSettings.Count - 1; i++)
                    {
                        if (i == invalidSettings.Count - 2)
                            errText += invalidSettings[i];
                        else
                            errText += invalidSettings[i] + ", ";
                    }
                    errText += " and " + invalidSettings[invalidSettings.Count - 1] + ".";
                }

                // Updates only when the text differs, so repeated checks don't reset the icon and
                // the label.
                if (!string.Equals(errorProvider.GetError(comboBox_PhaseNumber), errText))
                {
                    SetErrorProvidersUI(comboBox_PhaseNumber, errText); 
                    // Use some text without linebreak to get the right height of the label
                    transpLinedLabel_HWSettings.Text = "Hardware settings for phase                 ";
                }
            }
            else if (!string.IsNullOrEmpty(errorProvider.GetError(comboBox_PhaseNumber)))
            {
                // Restores the designer's label text; this branch runs only while an error is
                // shown.
                transpLinedLabel_HWSettings.Text = "Hardware settings for phase            ";
                // Setting an empty string on an ErrorProvider removes its icon from the combo box.
                SetErrorProvidersUI(comboBox_PhaseNumber, string.Empty);
            }
        }

        /// <summary>
        /// Uses this form's own errorProvider, a separate field from the base form's, so the base's
        /// errorProvider.Clear does not remove the phase warning.
        /// </summary>
        private void SetErrorProvidersUI(Control control, string errorProviderText)
        {
            this.InvokeOnUI(() =>
            {
                errorProvider.Icon = Resources.Settings_warning_16x16;
                errorProvider.SetIconPadding(control, 5);
                errorProvider.SetError(control, errorProviderText);
            });
        }

        /// <summary>
        /// Its Count chooses the layout in OnLoad and is the total that CheckPhaseError compares
        /// against for the "all phases" message.
        /// </summary>
        public IReadOnlyList<double> CTCalibrationTimes { get; set; }

        public bool? ShareCalibrationTime { get; set; }
    }
}
