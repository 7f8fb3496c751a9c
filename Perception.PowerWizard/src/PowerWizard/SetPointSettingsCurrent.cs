/*
 * Binds the shared settings panel to live application state. Each abstract property of the base
 * panel reads and writes either the Preferences singleton or the SetpointManager singleton. The
 * constructor subscribes to both objects' property changes, and the Disposed handler removes the
 * same subscriptions, so a disposed panel stops receiving updates. Relevant change notifications
 * are renamed where needed and handed to the base refresh method, which re-selects the matching
 * controls.
 */
using System;
using System.ComponentModel;

using Perception.PowerWizard.Data;
using Perception.PowerWizard.Properties;
using Perception.Core.Property;

using Perception.PowerWizard.Interfaces;

using Perception.Core;
namespace Perception.PowerWizard {
    public class SetpointSettingsCurrent : SetpointSettingsBase {

        #region Constructors

        public SetpointSettingsCurrent ( ) {

            // On Controls dispose - unhook (for good practice)
            this.Disposed += this.OnDisposed;

            // Hook Data Events
            PropertyChanged.HookPropertyChanged<Preferences> ( Preferences.Instance, this.OnPreferencesPropertyChanged );
            // SetpointManager.Instance is cast with as, so the hook receives it through
            // INotifyPropertyChanged; the unhook repeats the same cast so the same object and
            // handler pair is removed.
            PropertyChanged.HookPropertyChanged<INotifyPropertyChanged> ( SetpointManager.Instance as INotifyPropertyChanged, this.OnSetpointMangerPropertyChanged );
        }

        private void OnDisposed ( object sender, EventArgs e ) {

            // UnHook Data Events
            PropertyChanged.UnhookPropertyChanged<Preferences> ( Preferences.Instance, this.OnPreferencesPropertyChanged );
            PropertyChanged.UnhookPropertyChanged<INotifyPropertyChanged> ( SetpointManager.Instance as INotifyPropertyChanged, this.OnSetpointMangerPropertyChanged );
        }

        #endregion

        #region Data Handling


        private void OnPreferencesPropertyChanged ( object sender, PropertyChangedEventArgs e ) {

            // Only these three names reach the base refresh; other Preferences changes are ignored
            // here. The name is passed through unchanged because the base switch uses the same
            // strings.
            switch ( e.PropertyName ) {
                case "AveragerSettings":
                case "ShowRTFDBAverageWarning":
                case "UseCycleAveraging":
                    base.PreferencesPropertyChanged ( this, new PropertyChangedEventArgs ( e.PropertyName ) );
                    break;
            }
        }


        private void OnSetpointMangerPropertyChanged ( object sender, PropertyChangedEventArgs e ) {
            switch ( e.PropertyName ) {
                case "OutputFileType":
                    // Renamed because the base refresh switches on
                    // "SetpointManagerOutputFileType", not on the manager's own "OutputFileType"
                    // name.
                    base.PreferencesPropertyChanged ( this, new PropertyChangedEventArgs ( "SetpointManagerOutputFileType" ) );
                    break;
            }
        }


        #endregion

        #region Protected Properties
        
        protected override TimeFormat SelectedTimeFormat {
            get {
                return Preferences.Instance.SelectedTimeFormat;
            }
            set {
                Preferences.Instance.SelectedTimeFormat = value;
            }
        }


        protected override IPWAveragerSettings AveragerSettings {
            get {
                return Preferences.Instance.AveragerSettings;
            }
            set {
                Preferences.Instance.AveragerSettings = value;
            }
        }

        /// <summary>
        /// Unlike the other wrappers, this one stores its value on the SetpointManager rather than
        /// in Preferences, which is why its changes arrive through the second hook.
        /// </summary>
        protected override PWSetpointManagerOutputFileType SetpointManagerOutputFileType {
            get {
                return SetpointManager.Instance.OutputFileType;
            }
            set {
                SetpointManager.Instance.OutputFileType = value;
            }
        }

        protected override Boolean ShowRTFDBAverageWarning {
            get {
                return Preferences.Instance.ShowRTFDBAverageWarning;
            }
            set {
                Preferences.Instance.ShowRTFDBAverageWarning = value;
            }
        }

        #endregion

    }
}
