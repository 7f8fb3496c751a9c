/*
 * Builds a settings panel for choosing how fluctuation (mean and standard deviation) is measured:
 * a mode list, an interval list shown only in Interval mode, and an event count shown only in
 * Custom mode. Derived classes decide where the settings live by implementing the abstract
 * FluctuationSettings property. The constructor fills the lists and tooltips, shows the current
 * settings, and only then hooks the change handlers. Any user edit rebuilds a whole settings
 * object from all three controls and writes it through the property. Derived classes call
 * PreferencesPropertyChanged to redraw the controls when the stored settings change.
 */
using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    public abstract partial class MeanStdDevSettingsBase : UserControl
    {
        public MeanStdDevSettingsBase()
        {
            InitializeComponent();
            // FluctuationSettings is read here from the base constructor, before any derived
            // constructor body has run, so it may still be null; the null-conditional accesses
            // handle that.
            InitUI();
            SetupUI();
            // Hooking after SetupUI keeps the initial filling of the controls from writing back
            // into FluctuationSettings.
            HookUIControls();

            // Handlers are detached when the control is disposed.
            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            UnhookUIControls();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Copies the parent's WinForms colour into a WPF brush so the hosted WPF help button
            // blends with the parent.
            var c = Parent.BackColor;
            elementHost1.HostContainer.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B));
        }

        private void InitUI()
        {
            this.InvokeOnUI(() => {
                transparentLinedLabel1.LineColor = Common.Helpers.ColorHelper.SELDAVIK_DARK_BLUE;
                transparentLinedLabel1.LineShadowColor = Common.Helpers.ColorHelper.SELDAVIK_NAVY_BLUE;

                FluctuationModeComboItem.FillFluctuationModeCombo(cmbFluctuationMethod, FluctuationSettings);
                IntervalComboItem.FillAveragingIntervalCombo(cmbFluctuationInterval, FluctuationSettings?.Interval);
                   
                var fluctuationModeToolTipText = string.Format(Resources.IDS_TOOLTIP_FLUCTUATION_MODE, Environment.NewLine);
                toolTip.SetToolTip(this.lblFluctuation, fluctuationModeToolTipText);
                toolTip.SetToolTip(this.cmbFluctuationMethod, fluctuationModeToolTipText);
                toolTip.SetToolTip(this.lblFluctuationDuration, Resources.IDS_TOOLTIP_FLUCTUATION_DURATION);
                toolTip.SetToolTip(this.cmbFluctuationInterval, Resources.IDS_TOOLTIP_FLUCTUATION_INTERVAL);
                toolTip.SetToolTip(this.lblFluctuationCycleEvents, Resources.IDS_TOOLTIP_FLUCTUATION_NUMSAMPLES);
                toolTip.SetToolTip(this.nudFluctuationCycleEvents, Resources.IDS_TOOLTIP_FLUCTUATION_NUMSAMPLES);

                (this.elementHost1.Child as Perception.Controls.Generic.Help.HelpButtonWPF).HelpTopicType = Perception.Interfaces.Help.ContextHelpTopicType.PowerWizard_Settings;
            });
        }

        protected virtual void SetupUI()
        {
            SetSelectedFluctuationSettingsUI(cmbFluctuationMethod, cmbFluctuationInterval, FluctuationSettings);
        }

        protected abstract IPWFluctuationSettings FluctuationSettings { get; set; }

        /// <summary>
        /// Selects the matching list entries and shows or hides the interval and event-count
        /// controls by mode; a null settings object leaves all of them hidden.
        /// </summary>
        private void SetSelectedFluctuationSettingsUI(ComboBox comboFluctuationMethod, ComboBox comboFluctuationInterval, IPWFluctuationSettings fluctuationSettings)
        {
            this.InvokeOnUI(() =>
            {
                FluctuationModeComboItem.SetSelectedFluctuationMode(comboFluctuationMethod, fluctuationSettings);
                IntervalComboItem.SetSelectedAveragingInterval(comboFluctuationInterval, fluctuationSettings?.Interval);
                // Custom mode needs at least 2 events, other modes at least 1.
                nudFluctuationCycleEvents.Minimum = fluctuationSettings?.Mode == PWFluctuationMode.Custom ? 2 : 1;
                // Minimum is set first, so Samples must already fit the new range (up to the
                // designer's maximum of 10000). For example, Samples 1 in Custom mode is below the
                // minimum of 2, and NumericUpDown rejects it.
                if (fluctuationSettings != null)
                {
                    nudFluctuationCycleEvents.Value = fluctuationSettings.Samples;
                }

                lblFluctuationDuration.Enabled = fluctuationSettings?.Mode != PWFluctuationMode.None;
                var intervalVisible = fluctuationSettings?.Mode == PWFluctuationMode.Interval;
                cmbFluctuationInterval.Visible = intervalVisible;
                cmbFluctuationInterval.Enabled = intervalVisible;
                var eventsVisible = fluctuationSettings?.Mode == PWFluctuationMode.Custom;
                lblFluctuationCycleEvents.Visible = eventsVisible;
                lblFluctuationCycleEvents.Enabled = eventsVisible;
                nudFluctuationCycleEvents.Visible = eventsVisible;
                nudFluctuationCycleEvents.Enabled = eventsVisible;
            });
        }

        private void SetSelectedSetpointManagerOutputUI(ComboBox comboSetpointOutput, PWSetpointManagerOutputFileType setpointManagerOutputFileType)
        {
            this.InvokeOnUI(() => {
                // If no item matches, the selection stays as it was; if several match, the last
                // one wins.
                foreach (var o in comboSetpointOutput.Items)
                {
                    if (o is ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType> setpointManagerOutputFileTypeItem &&
                        setpointManagerOutputFileTypeItem.Value == setpointManagerOutputFileType)
                    {
                        comboSetpointOutput.SelectedItem = o;
                    }
                }
            });
        }

        private void HookUIControls()
        {
            // Removing the handlers first means repeated calls never subscribe them twice;
            // removing a handler that is not attached does nothing.
            UnhookUIControls();
            cmbFluctuationMethod.SelectionChangeCommitted += cmbFluctuationSetting_SelectionChangeCommitted;
            cmbFluctuationInterval.SelectionChangeCommitted += cmbFluctuationSetting_SelectionChangeCommitted;
            nudFluctuationCycleEvents.ValueChanged += cmbFluctuationSetting_SelectionChangeCommitted;
        }

        private void UnhookUIControls()
        {
            cmbFluctuationMethod.SelectionChangeCommitted -= cmbFluctuationSetting_SelectionChangeCommitted;
            cmbFluctuationInterval.SelectionChangeCommitted -= cmbFluctuationSetting_SelectionChangeCommitted;
            nudFluctuationCycleEvents.ValueChanged -= cmbFluctuationSetting_SelectionChangeCommitted;
        }

        /// <summary>
        /// All three controls share this handler, so each edit writes a new settings object built
        /// from the current values of all three controls.
        /// </summary>
        private void cmbFluctuationSetting_SelectionChangeCommitted(object sender, EventArgs e)
        {
            var fluctuationMethod = cmbFluctuationMethod.SelectedItem as FluctuationModeComboItem;
            var interval = cmbFluctuationInterval.SelectedItem as IntervalComboItem;
            FluctuationSettings = new FluctuationSettings(fluctuationMethod.Mode, interval.Value, (int)nudFluctuationCycleEvents.Value);
        }


        /// <summary>
        /// Only the FluctuationSettings property name triggers a refresh from the current property
        /// value; other names are ignored.
        /// </summary>
        protected void PreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            { 
                case nameof(Preferences.FluctuationSettings):
                    SetSelectedFluctuationSettingsUI(cmbFluctuationMethod, cmbFluctuationInterval, FluctuationSettings);
                    break;
            }
        }
    }
}
