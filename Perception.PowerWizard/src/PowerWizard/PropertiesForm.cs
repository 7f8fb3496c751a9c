/*
 * Drop-down form that hosts the properties control and a checkbox tied to the
 * ShowSetupOnDoubleClick preference. User changes to the checkbox are written to Preferences, and
 * preference changes made elsewhere are copied back to the checkbox on the UI thread. Both
 * subscriptions are removed when the form is disposed.
 */
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    internal partial class PropertiesForm : BaseDropDownControl
    {
        public PropertiesForm() : base()
        {
            InitializeComponent();

            this.BackColor = ColorHelper.SELDAVIK_NEUTRAL_GRAY;

            // The initial value is set before the handler is attached, so opening the form does
            // not show the message box or write the preference.
            cbShowSetupOnDoubleClick.Checked = Preferences.Instance.ShowSetupOnDoubleClick;

            cbShowSetupOnDoubleClick.CheckedChanged += cbShowSetupOnDoubleClick_CheckedChanged;

            Perception.Core.Property.PropertyChanged.HookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);

            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            cbShowSetupOnDoubleClick.CheckedChanged -= cbShowSetupOnDoubleClick_CheckedChanged;
            // Unsubscribing from the preferences instance stops it from calling into this disposed
            // form.
            Perception.Core.Property.PropertyChanged.UnhookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
        }

        internal void SetupControl(IPWSetup powerWizardSetup, PowerWizardUserControl powerWizardSheet,
            Canvas canvas)
        {
            propertiesControl.SetupControl(powerWizardSetup, powerWizardSheet, canvas);
        }

        private void cbShowSetupOnDoubleClick_CheckedChanged(object sender, EventArgs e)
        {
            // The message box appears only when the box is being checked, before the new value is
            // saved.
            if (cbShowSetupOnDoubleClick.Checked)
            {
                string translatedMessage = Resources.IDS_DISABLE_AUTOSHOW_PROPERTIES_MESSAGE;
                string translatedCaption = Resources.IDS_DISABLE_AUTOSHOW_PROPERTIES_CAPTION;
                PerceptionMessageBox.Show(this, translatedMessage, translatedCaption, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.HandPointer, MessageBoxDefaultButton.Button1);
            }

            Preferences.Instance.ShowSetupOnDoubleClick = cbShowSetupOnDoubleClick.Checked;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Closing is marshalled onto the UI thread before the drop-down is hidden.
            this.InvokeOnUI(() =>
            {
                HideDropDownControl(this, true);
            });
        }

        void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case nameof(Preferences.ShowSetupOnDoubleClick):
                    this.InvokeOnUI(() =>
                    {
                        // The handler is detached while the checkbox is updated, so a preference
                        // change made elsewhere does not show the message box or write the same
                        // value back to Preferences.
                        cbShowSetupOnDoubleClick.CheckedChanged -= cbShowSetupOnDoubleClick_CheckedChanged;

                        cbShowSetupOnDoubleClick.Checked = Preferences.Instance.ShowSetupOnDoubleClick;

                        cbShowSetupOnDoubleClick.CheckedChanged += cbShowSetupOnDoubleClick_CheckedChanged;
                    });                    
                    break;
            }
        }

    }
}
