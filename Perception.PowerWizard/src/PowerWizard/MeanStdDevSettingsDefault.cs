using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using System;
using System.ComponentModel;

namespace Perception.PowerWizard
{
    /// <summary>
    /// A tab control class for Power Wizard Preferences.
    /// This class has been specifically made to override
    /// essential methods in the base class to allow the
    /// preferences to apply to a temporary value set
    /// and only get comitted when apply is clicked.
    /// </summary>
    public class MeanStdDevSettingsDefault : MeanStdDevSettingsBase
    {
        /// <summary>
        /// This is the working copy the panel shows and edits. The stored default changes only in
        /// Apply.
        /// </summary>
        private IPWFluctuationSettings _fluctuationSettings;

        public MeanStdDevSettingsDefault()
        {
            // The base constructor already ran SetupUI while this field was null. This loads the
            // stored default and redraws.
            LoadDefaults();
            Disposed += OnDisposed;
            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);
        }
        void OnDisposed(object sender, EventArgs e)
        {
            Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);
        }

        protected override IPWFluctuationSettings FluctuationSettings {
            get { return _fluctuationSettings; }
            set {
                _fluctuationSettings = value;
                // No Preferences event covers this private copy, so the setter refreshes the UI
                // itself.
                PreferencesPropertyChanged(this, new PropertyChangedEventArgs(nameof(Preferences.FluctuationSettings)));
            } 
        }
        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A change to the stored default redraws from the working copy and does not reload
                // the stored value.
                case nameof(Preferences.FluctuationSettingsDefault):
                    PreferencesPropertyChanged(this, new PropertyChangedEventArgs(nameof(Preferences.FluctuationSettings)));
                    break;
            }
        }

        /// <summary>
        /// Applies the selected preferences.
        /// </summary>
        public void Apply()
        {
            // Edits in this panel assign a new object to _fluctuationSettings, so the stored
            // default is not changed afterwards through this reference.
            Preferences.Instance.FluctuationSettingsDefault = _fluctuationSettings;
        }

        /// <summary>
        /// Loads the stored default settings. The user can then apply or cancel this change.
        /// </summary>
        public void LoadDefaults()
        {
            _fluctuationSettings = Preferences.Instance.FluctuationSettingsDefault;
            SetupUI();
        }

        public void LoadFactoryDefault()
        {
            // Shows the factory values only. Nothing is stored until Apply.
            _fluctuationSettings = Preferences.FluctuationSettingsFactoryDefault;
            SetupUI();
        }
    }
}
