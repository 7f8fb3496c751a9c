/*
 * Base dialog for measurement-uncertainty hardware settings that handles the ambient temperature
 * range and its share flag. The settings constructor loads the stored values into the controls,
 * validates them, then hooks ValueChanged handlers that revalidate on every edit and are removed
 * when the form closes. ApplyData copies the control values into this form's properties and runs
 * the virtual ValidateUserSettings, which derived forms extend. ValidMUUserSettings is a flag set
 * in which this class manages only the warningEnvSettings bit.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Common.Helpers;
using Perception.Common.ExtensionMethods;
using Perception.Core.ExtensionMethods;

namespace Perception.Sheets.PowerWizard.Controls.MU
{
    public partial class MUHardwareSettingsBase : Form, IMUCommonUserSettings
    {
        /// <summary>
        /// Read only by InitializeData to seed the controls; edits go into this form's own
        /// properties, not back here.
        /// </summary>
        private readonly IMUCommonUserSettings m_muSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="MUHardwareSettingsBase"/> class.
        /// </summary>
        public MUHardwareSettingsBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MUHardwareSettingsBase"/> class.
        /// </summary>
        /// <param name="MUSettings">The common MU settings.</param>
        public MUHardwareSettingsBase(IMUCommonUserSettings MUSettings)
        {
            InitializeComponent();
            transpLinedLabel_EnvSet.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            transpLinedLabel_EnvSet.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;
            m_muSettings = MUSettings;
            // Data is loaded before HookEvents, so setting the control values doesn't fire the
            // validation handlers once per value; InitializeData validates once by itself.
            InitializeData();
            HookEvents();
        }

        /// <summary>
        /// Applies the data.
        /// </summary>
        protected virtual void ApplyData()
        {
            MinAmbientTemp = (double)minAmbTemp.Value;
            MaxAmbientTemp = (double)maxAmbTemp.Value;
            ShareAmbientTemp = checkShareTemperature.Checked;

            // Virtual, so an override in a derived form runs here too.
            ValidateUserSettings();
        }

        protected virtual void ValidateUserSettings()
        {
            ValidateAmbientTemp();
        }

        /// <summary>
        /// Keeps its default value until ApplyData copies the control value in.
        /// </summary>
        public double MinAmbientTemp { get; set; }

        public double MaxAmbientTemp { get; set; }

        public bool ShareAmbientTemp { get; set; }

        /// <summary>
        /// Each Value assignment throws ArgumentOutOfRangeException when a stored temperature lies
        /// outside that control's Minimum and Maximum.
        /// </summary>
        private void InitializeData()
        {
            // initialize all controls with their values
            minAmbTemp.Value = (decimal)m_muSettings.MinAmbientTemp;
            maxAmbTemp.Value = (decimal)m_muSettings.MaxAmbientTemp;
            checkShareTemperature.Checked = m_muSettings.ShareAmbientTemp;

            ValidateAmbientTemp();
        }

        /// <summary>
        /// Hooks the events.
        /// </summary>
        private void HookEvents()
        {
            minAmbTemp.ValueChanged += minAmbTemp_ValueChanged;
            maxAmbTemp.ValueChanged += maxAmbTemp_ValueChanged;
            FormClosed += MUHardwareSettingsBase_FormClosed;
        }

        /// <summary>
        /// Unhooks the events.
        /// </summary>
        private void UnhookEvents()
        {
            minAmbTemp.ValueChanged -= minAmbTemp_ValueChanged;
            maxAmbTemp.ValueChanged -= maxAmbTemp_ValueChanged;
        }

        private void minAmbTemp_ValueChanged(object sender, EventArgs e)
        {
            ValidateAmbientTemp();
        }

        private void maxAmbTemp_ValueChanged(object sender, EventArgs e)
        {
            ValidateAmbientTemp();
        }

        private void MUHardwareSettingsBase_FormClosed(object sender, FormClosedEventArgs e)
        {
            UnhookEvents();
        }

        private void ValidateAmbientTemp()
        {
            // Clears only the environment bit, so bits set by derived forms such as
            // warningHWSettings survive.
            ValidMUUserSettings &= ~MUErrors.warningEnvSettings;
            // Warnings
            if (minAmbTemp.Value >= maxAmbTemp.Value)
            {
                // Equal values also warn; for example, a minimum of 20 and a maximum of 20 set the
                // flag.
                SetErrorProvidersUI(lblTempUnits, Resources.IDS_MU_WARNING_TOOLTIP_INVALIDAMBTEMP);
                ValidMUUserSettings |= MUErrors.warningEnvSettings;
            }
            else
                errorProvider.Clear();
        }

        /// <summary>
        /// Routed through InvokeOnUI. The error shown on lblTempUnits is removed again by
        /// errorProvider.Clear in ValidateAmbientTemp, which clears all errors of this provider.
        /// </summary>
        private void SetErrorProvidersUI(Control control, string errorProviderText)
        {
            this.InvokeOnUI(() =>
            {
                errorProvider.Icon = Resources.Settings_warning_16x16;
                errorProvider.SetError(control, errorProviderText);
            });
        }

        /// <summary>
        /// Combined warning flags; this class sets and clears only warningEnvSettings, and derived
        /// forms add others.
        /// </summary>
        public MUErrors ValidMUUserSettings { get; set; }

    }
}
