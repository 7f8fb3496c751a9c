/*
 * Shows a dialog for the mechanical measurement-uncertainty settings, with one side-settings panel
 * per measurement side, and collects their values into the per-side lists of
 * IMUUserSettingsMechanical. OnLoad builds the panels and the A, B, … side selector when more than
 * one measurement time exists; otherwise it reuses the single designer panel. The
 * muMechanicalSideSettings field always points at the panel on display, and every handler reads
 * the shared working range and parasitic load from it and copies them to all panels. Pressing OK
 * runs ApplyData, which gathers each panel's values in side order, validates them and repaints the
 * owner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls.Generic.Help;
using Perception.Controls.Extended_Controls;
using Perception.Interfaces.Help;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Core.ExtensionMethods;

namespace Perception.Sheets.PowerWizard.Controls.MU
{
    public partial class MUMechanicalHWSettings : MUHardwareSettingsBase, IMUUserSettingsMechanical
    {
        /// <summary>
        /// Each list property is filled by ApplyData with one entry per side panel, in side order,
        /// so index 0 is side A.
        /// </summary>
        public IReadOnlyList<double> MinTorqueRange { get; set; }
        public IReadOnlyList<double> MaxTorqueRange { get; set; }
        public bool? ShareWorkingRange { get; set; }
        public IReadOnlyList<double> LongitudinalForceMaxLoad { get; set; }
        public IReadOnlyList<double> LateralForceMaxLoad { get; set; }
        public IReadOnlyList<double> BendingTorqueMaxLoad { get; set; }
        public IReadOnlyList<double> IrregularStress { get; set; }
        public IReadOnlyList<bool> UseDefaultValue { get; set; }
        public bool? ShareParasiticLoad { get; set; }
        public Dictionary<PWSignalType, IReadOnlyList<string>> SensorAccuracy { get; set; }

        /// <summary>
        /// The user settings given to the constructor; passed to the base class and to every side
        /// panel.
        /// </summary>
        private readonly IMUUserSettingsMechanical m_muSettings;
        private readonly IMUSettingsMechanical m_AllSettings;
        /// <summary>
        /// Holds one panel per side in side order, and the combo box index selects from it, so its
        /// order must match the combo box items; in the single-side case it holds only the designer
        /// panel.
        /// </summary>
        private List<MUMechanicalSideSettings> m_SideSettingsList = new List<MUMechanicalSideSettings>();

        /// <summary>
        /// CaptionName only goes into the window title; AllSettings supplies the side count and the
        /// global validity flags read in OnLoad and CheckSideError.
        /// </summary>
        public MUMechanicalHWSettings(IMUUserSettingsMechanical muSettings, string CaptionName, IMUSettingsMechanical AllSettings) : 
            base(muSettings)
        {
            InitializeComponent();
            this.transpLinedLabel_HWSettings.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            this.transpLinedLabel_HWSettings.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;
            Text = "Measurement Uncertainty Settings of " + CaptionName;
            m_muSettings = muSettings;
            btnOk.Click += BtnOk_Click;
            HelpButtonClicked += this.MUMechanicalHWSettings_HelpButtonClicked;
            m_AllSettings = AllSettings;
            Disposed += MUMechanicalHWSettings_Disposed;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // With one or no measurement time the else branch keeps the designer panel; two or
            // more times get a generated panel per side.
            if (m_AllSettings.MeasurementTime.Count > 1)
            {
                // Set up multiple sides within MUMechanicalSideSettings
                for (int i = 0; i < m_AllSettings.MeasurementTime.Count; i++)
                {
                    // Fill the side selector combo box:
                    comboBox_SideNumber.Items.Add((char)(65 + i));      // Start at 'A'
                    // Extra the measurement time settings for each side:
                    m_SideSettingsList.Add(new MUMechanicalSideSettings());
                    // Sides are passed 1-based, so the panel for combo item 'A' (i = 0) gets side
                    // 1.
                    m_SideSettingsList[i].SetMUSettings(m_muSettings, m_AllSettings, i+1);
                    m_SideSettingsList[i].Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                    m_SideSettingsList[i].Location = new System.Drawing.Point(29, 126);
                    m_SideSettingsList[i].Name = "muMechanicalHWSettings_" + i.ToString();
                    m_SideSettingsList[i].AutoSize = true;
                    m_SideSettingsList[i].Size = new System.Drawing.Size(transpLinedLabel_HWSettings.Width - 30, 353);
                    m_SideSettingsList[i].TabIndex = 30;
                    m_SideSettingsList[i].Visible = false;
                    Controls.Add(m_SideSettingsList[i]);
                    Controls.SetChildIndex(m_SideSettingsList[i], 0);
                    m_SideSettingsList[i].Hide();
                    m_SideSettingsList[i].PropertyChanged += MUMechanicalSideSettings_PropertyChanged;
                }

                // The designer panel is hidden and the field is repointed at side A's panel,
                // keeping the designer's tab index so the tab order is unchanged.
                int TIStore = muMechanicalSideSettings.TabIndex;
                muMechanicalSideSettings.Hide();
                // The selection is set before the SelectedIndexChanged handler is attached, so
                // this first selection does not run the sharing logic.
                comboBox_SideNumber.SelectedIndex = 0;
                muMechanicalSideSettings = m_SideSettingsList[comboBox_SideNumber.SelectedIndex];
                muMechanicalSideSettings.TabIndex = TIStore;
                muMechanicalSideSettings.Show();

                comboBox_SideNumber.SelectedIndexChanged += ComboBox_SideNumber_SelectedIndexChanged;

                CheckSideError();
            }
            else
            {
                //Remove side selector and use current panel: 
                transpLinedLabel_HWSettings.Text = "Measurement && Hardware Settings";
                comboBox_SideNumber.Visible = false;
                // Added to the list so ApplyData, validation and the sharing methods work the same
                // way with a single panel.
                m_SideSettingsList.Add(muMechanicalSideSettings);
                muMechanicalSideSettings.SetMUSettings(m_muSettings, m_AllSettings, 1);
            }
            // Example: a panel at Y = 126 with a height of 353 gives a form height of 126 + 353 +
            // 100 = 579.
            Height = muMechanicalSideSettings.Location.Y + muMechanicalSideSettings.Height + 100;   // Fix height due to Autosize with anchor points.
        }

        /// <summary>
        /// Runs when OK is clicked; the base class is applied first, then every side panel's values
        /// are copied into new lists and published through the interface properties.
        /// </summary>
        protected override void ApplyData()
        {
            base.ApplyData();
            List<double> minTList = new List<double>();
            List<double> maxTList = new List<double>();
            List<double> forceLatList = new List<double>();
            List<double> forceLongList = new List<double>();
            List<double> bendingTorqueList = new List<double>();
            List<double> irregularStress = new List<double>();
            List<bool> withDefaultList = new List<bool>();
            List<string> torqueAccuracyList = new List<string>();
            List<string> speedAccuracyList = new List<string>();
            foreach (MUMechanicalSideSettings panel in m_SideSettingsList)
            {
                minTList.Add(panel.MinTorqueRange);
                maxTList.Add(panel.MaxTorqueRange);
                forceLatList.Add(panel.LateralForceMaxLoad);
                forceLongList.Add(panel.LongitudinalForceMaxLoad);
                bendingTorqueList.Add(panel.BendingTorqueMaxLoad);
                irregularStress.Add(panel.IrregularStress);
                withDefaultList.Add(panel.UseDefaultValue);
                torqueAccuracyList.Add(panel.TorqueSensorAccuracy);
                speedAccuracyList.Add(panel.SpeedSensorAccuracy);
            }
            MinTorqueRange = minTList;
            MaxTorqueRange = maxTList;
            // Only the first side's share flags are read; the values of both groups are still
            // stored per side.
            ShareWorkingRange = m_SideSettingsList[0].ShareWorkRange;
            LongitudinalForceMaxLoad = forceLongList;
            LateralForceMaxLoad = forceLatList;
            BendingTorqueMaxLoad = bendingTorqueList;
            IrregularStress = irregularStress;
            ShareParasiticLoad = m_SideSettingsList[0].ShareParasiticLoad; 
            UseDefaultValue = withDefaultList;
            SensorAccuracy = new Dictionary<PWSignalType, IReadOnlyList<string>>
            {
                {PWSignalType.Torque, torqueAccuracyList},
                {PWSignalType.Speed, speedAccuracyList},
            };
            // Validation runs after the properties are set so the combined error flag reflects the
            // values just gathered.
            ValidateUserSettings();
            Owner.Invalidate();
        }

        /// <summary>
        /// The flag is reset to NoError before the base check runs, and afterwards
        /// InvalidPowerWizardMeasurementParameter is added if any side panel reports it; other side
        /// errors are not carried over here.
        /// </summary>
        protected override void ValidateUserSettings()
        {
            ValidMUUserSettings = MUErrors.NoError;
            base.ValidateUserSettings();
            for (int i = 0; i < m_SideSettingsList.Count; i++)
            {
                if ((m_SideSettingsList[i].ValidMUUserSettings & MUErrors.InvalidPowerWizardMeasurementParameter) == MUErrors.InvalidPowerWizardMeasurementParameter)
                {
                    ValidMUUserSettings |= MUErrors.InvalidPowerWizardMeasurementParameter;
                }
            }
        }

        /// <summary>
        /// Writes the share flag to every panel, but copies the minimum and maximum only when
        /// sharing is on; with sharing off each panel keeps its own range.
        /// </summary>
        private void SetSharedWorkingRange(bool ShareWorkingRange, double MinWorkRange, double MaxWorkRange)
        {
            for (int i = 0; i < m_SideSettingsList.Count; i++)
            {
                m_SideSettingsList[i].ShareWorkRange = ShareWorkingRange;
                if (ShareWorkingRange)
                {
                    m_SideSettingsList[i].MinTorqueRange = MinWorkRange;
                    m_SideSettingsList[i].MaxTorqueRange = MaxWorkRange;
                }
            }
        }

        /// <summary>
        /// Like SetSharedWorkingRange: the flag reaches every panel, while the three loads and the
        /// default-value choice are copied only when sharing is on.
        /// </summary>
        private void SetSharedParasiticLoad(bool ShareParasiticLoad, double LongitudinalForceMaxLoad, double LateralForceMaxLoad, double BendingTorqueMaxLoad, bool UseDefaultValue)
        {
            for (int i = 0; i < m_SideSettingsList.Count; i++)
            {
                m_SideSettingsList[i].ShareParasiticLoad = ShareParasiticLoad;
                if (ShareParasiticLoad)
                {
                    m_SideSettingsList[i].LongitudinalForceMaxLoad = LongitudinalForceMaxLoad;
                    m_SideSettingsList[i].LateralForceMaxLoad = LateralForceMaxLoad;
                    m_SideSettingsList[i].BendingTorqueMaxLoad = BendingTorqueMaxLoad;
                    m_SideSettingsList[i].UseDefaultValue = UseDefaultValue;
                }
            }
        }

        /// <summary>
        /// Marks the side selector with a warning naming every side with invalid settings; with a
        /// single panel there is no selector, so nothing is done.
        /// </summary>
        private void CheckSideError()
        {
            if (m_SideSettingsList.Count == 1) { return; }

            List <string> sideText = new List<string>();
            for (int i = 0; i < m_AllSettings.MeasurementTime.Count; i++)
            {
                // Any of these global errors flags every side, since the test does not depend on
                // i; otherwise a side is flagged only when its own panel reports an error.
                if ((m_AllSettings.ValidMUSettings & (MUErrors.InvalidMeasurementTimeRange |
                                                      MUErrors.InvalidAmbientTemperatureRange |
                                                      MUErrors.ErrorIndexCntError)) > 0) {
                    sideText.Add(((char)(65 + i)).ToString());
                }
                else if (m_SideSettingsList[i].ValidMUUserSettings != MUErrors.NoError)
                {
                    sideText.Add(((char)(65 + i)).ToString());
                }
            }

            if (sideText.Count > 0)
            {
                string OutError;
                if (sideText.Count == 1)
                {
                    OutError = "Invalid or incomplete settings in side " + sideText[0] + ".";
                }
                else
                {
                    // Joins the names as a list ending in "and": for sides A, C and D, i = 0 adds
                    // "A, ", i = 1 (the second to last) adds "C", and the final step gives
                    // "Invalid or incomplete settings in side A, C and D.".
                    OutError = "Invalid or incomplete settings in side ";
                    for (int i = 0; i < sideText.Count - 1; i++)
                    {
                        if (i == (sideText.Count - 2))
                        {                        
                            OutError += sideText[i];
                        }
                        else
                        {
                            OutError += sideText[i] + ", ";
                        }
                    }
                    OutError += " and " + sideText[sideText.Count - 1] + ".";
                }

                // The UI is touched only when the message differs from the one shown, and the
                // label text is swapped for a variant with more trailing spaces.
                if (!string.Equals(errorProvider.GetError(comboBox_SideNumber), OutError))
                {
                    SetErrorProvidersUI(comboBox_SideNumber, OutError);
                    transpLinedLabel_HWSettings.Text = "Measurement && Hardware Settings for side                 ";
                }
            }
            else
            {
                // Clears the warning only when one is shown, restoring the label text set in the
                // designer.
                if (!string.IsNullOrEmpty(errorProvider.GetError(comboBox_SideNumber)))
                {
                    transpLinedLabel_HWSettings.Text = "Measurement && Hardware Settings for side            ";
                    SetErrorProvidersUI(comboBox_SideNumber, string.Empty);
                }
            }
        }

        /// <summary>
        /// The error provider is updated through InvokeOnUI, so callers need not be on the UI
        /// thread; an empty text clears the error for the control.
        /// </summary>
        private void SetErrorProvidersUI(Control control, string errorProviderText)
        {
            this.InvokeOnUI(() =>
            {
                errorProvider.Icon = Resources.Settings_warning_16x16;
                errorProvider.SetIconPadding(control, 5);
                errorProvider.SetError(control, errorProviderText);
                return;
            });
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            ApplyData();
        }

        /// <summary>
        /// Before switching, the outgoing panel's shared values are pushed to all panels so the
        /// incoming panel shows them; the tab index moves with the visible panel.
        /// </summary>
        private void ComboBox_SideNumber_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetSharedWorkingRange(muMechanicalSideSettings.ShareWorkRange, muMechanicalSideSettings.MinTorqueRange, muMechanicalSideSettings.MaxTorqueRange);
            SetSharedParasiticLoad(muMechanicalSideSettings.ShareParasiticLoad, muMechanicalSideSettings.LongitudinalForceMaxLoad,
                                   muMechanicalSideSettings.LateralForceMaxLoad, muMechanicalSideSettings.BendingTorqueMaxLoad, muMechanicalSideSettings.UseDefaultValue);

            int TIStore = muMechanicalSideSettings.TabIndex;
            muMechanicalSideSettings.Hide();
            muMechanicalSideSettings = m_SideSettingsList[comboBox_SideNumber.SelectedIndex];
            muMechanicalSideSettings.TabIndex = TIStore;
            muMechanicalSideSettings.Show();
        }

        /// <summary>
        /// Events may come from any side panel, but the shared values are always read from the
        /// panel on display. A change in either group propagates the group and then refreshes the
        /// side warning.
        /// </summary>
        private void MUMechanicalSideSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MinTorqueRange":
                case "MaxTorqueRange":
                case "ShareWorkRange":
                    {
                        SetSharedWorkingRange(muMechanicalSideSettings.ShareWorkRange, muMechanicalSideSettings.MinTorqueRange, muMechanicalSideSettings.MaxTorqueRange);
                        CheckSideError();
                        break;
                    }
                case "LongitudinalForceMaxLoad":
                case "LateralForceMaxLoad":
                case "BendingTorqueMaxLoad":
                case "ShareParasiticLoad":
                    SetSharedParasiticLoad(muMechanicalSideSettings.ShareParasiticLoad, muMechanicalSideSettings.LongitudinalForceMaxLoad,
                                           muMechanicalSideSettings.LateralForceMaxLoad, muMechanicalSideSettings.BendingTorqueMaxLoad, muMechanicalSideSettings.UseDefaultValue);
                    CheckSideError();
                    break;
            }
        }

        private void MUMechanicalHWSettings_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            PerceptionHelp.OpenPerceptionHelpFile(ContextHelpTopicType.Various_Public_Definitions);
        }

        /// <summary>
        /// Detaches the handlers attached in the constructor and OnLoad, including those of each
        /// generated side panel.
        /// </summary>
        private void MUMechanicalHWSettings_Disposed(object sender, EventArgs e)
        {
            btnOk.Click -= BtnOk_Click;
            comboBox_SideNumber.SelectedIndexChanged -= ComboBox_SideNumber_SelectedIndexChanged;
            foreach (MUMechanicalSideSettings panel in m_SideSettingsList)
            {
                panel.PropertyChanged -= MUMechanicalSideSettings_PropertyChanged;
            }

            HelpButtonClicked -= this.MUMechanicalHWSettings_HelpButtonClicked;
        }
    }
}
