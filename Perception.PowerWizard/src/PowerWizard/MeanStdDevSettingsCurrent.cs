/*
 * Binds the settings panel to the live shared preferences: the property reads and writes
 * Preferences.Instance.FluctuationSettings directly, so each edit is stored at once. When the
 * preferences report that this property changed, the notification is passed to the base class so
 * the controls redraw. The subscription is removed when the control is disposed.
 */
using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using System;
using System.ComponentModel;

namespace Perception.PowerWizard
{
    public class MeanStdDevSettingsCurrent : MeanStdDevSettingsBase
    {

        public MeanStdDevSettingsCurrent()
        {
            Disposed += OnDisposed;
            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);
        }

        void OnDisposed(object sender, EventArgs e)
        {
            Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);
        }

        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Preferences.FluctuationSettings):
                    // Passes the notification on with this control as sender, so the base redraws
                    // from the current preference value.
                    PreferencesPropertyChanged(this, new PropertyChangedEventArgs(nameof(Preferences.FluctuationSettings)));
                    break;
            }
        }

        protected override IPWFluctuationSettings FluctuationSettings
        {
            get  { return Preferences.Instance.FluctuationSettings; }
            set { Preferences.Instance.FluctuationSettings = value; }
        }
    }
}
