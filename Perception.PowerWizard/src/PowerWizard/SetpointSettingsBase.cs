/*
 * Lays out the shared setpoint options panel and keeps its controls in step with a settings store
 * that subclasses supply through four abstract properties. Construction fills the combos and
 * tooltips, selects the stored values, and only then attaches the change handlers, so the initial
 * selection is not written back. User edits flow from the handlers into the abstract setters.
 * Outside changes flow back through PreferencesPropertyChanged, which subclasses call with a
 * property name. The updatingAveragingUI flag separates programmatic averaging refreshes from user
 * edits, and choosing a formula-database averaging mode may first ask the user to confirm.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows;
using System.Windows.Media;

using DevExpress.Utils;
using Perception.PowerWizard.Data;
using Perception.Core;
using Perception.Common;
using Perception.Common.UserControls;
using Perception.PowerWizard.Properties;
using Perception.Core.ExtensionMethods;
using Perception.Core.Property;
using Perception.Controls.Extended_Controls;
using Perception.Common.Helpers;
using System.IO;

using Perception.PowerWizard.Interfaces;
using Perception.Interfaces.Help;
using Perception.Controls.Generic.Help;
using Perception.PowerWizard.Data.DataHandling;

namespace Perception.PowerWizard {
    public abstract partial class SetpointSettingsBase : UserControl {

        /// <summary>
        /// True only while SetSelectedAveragingSettingsUI is rewriting the averaging controls. The
        /// averaging handler returns early while it is set, because changing the NumericUpDown
        /// Value in code raises ValueChanged and would otherwise write settings back mid-refresh.
        /// </summary>
        private bool updatingAveragingUI;
        
        #region Constructors

        /// <summary>
        /// Order matters: controls must exist before InitUI fills them, and SetupUI must select
        /// stored values before HookUIControls attaches handlers. Otherwise those selections would
        /// fire SelectedIndexChanged or CheckedChanged and write the same values back. SetupUI is
        /// virtual, and the abstract properties are read here inside the base constructor, before
        /// any subclass constructor body runs, so overrides must not rely on state the subclass
        /// sets in its constructor.
        /// </summary>
        public SetpointSettingsBase ( ) {

            // Init Control
            InitializeComponent ( );

            // Setup UI
            InitUI ( );
            SetupUI ( );

            // Hook Internal UI Event Handlers etc
            HookUIControls ( );

            // On Controls dispose - unhook (for good practice)
            this.Disposed += OnDisposed;
        }

        private void OnDisposed ( object sender, EventArgs e ) {

            // Unhook Internal UI Event Handlers etc
            UnhookUIControls ( );
        }

        #endregion


        #region Base Class Members

        /// <summary>
        /// Copies the parent's WinForms color, channel by channel including alpha, into a WPF brush
        /// so the hosted help button sits on the same background as the surrounding panel. This
        /// runs at load rather than at construction because Parent is only assigned once the panel
        /// is placed in a container.
        /// </summary>
        protected override void OnLoad ( EventArgs e ) {
            base.OnLoad ( e );

            System.Drawing.Color parentColor = this.Parent.BackColor;
            elementHost1.HostContainer.Background = new System.Windows.Media.SolidColorBrush ( System.Windows.Media.Color.FromArgb ( parentColor.A, parentColor.R, parentColor.G, parentColor.B ) );
        }

        #endregion


        #region Methods / Functions

        private void InitUI ( ) {

            // Invoke on UI
            this.InvokeOnUI ( ( ) => {
                tllAveraging.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
                tllAveraging.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

                tllSetpointStorage.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
                tllSetpointStorage.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

                // Init Delta Setpoint Averaging Combo (Internals - Data Source Definitions)
                AveragingModeComboItem.FillAveragingModeCombo ( cmbAveragingMethod, AveragerSettings );
                // The null-conditional passes a null interval when no averager settings exist.
                IntervalComboItem.FillAveragingIntervalCombo ( cmbAveragingInterval, AveragerSettings?.Interval );

                // Init Setpoint Output File Type
                cmbSetpointOutput.Items.Add ( new ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType> ( PWSetpointManagerOutputFileType.CSV, "CSV" ) );
                // The XML label is built the same way as the text passed to the output tooltip
                // further down, so the tooltip names the same choices the list shows.
                cmbSetpointOutput.Items.Add ( new ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType> ( PWSetpointManagerOutputFileType.XML, "XML (" + Resources.IDS_OPENS_EXCEL + ")" ) );

                // Init Time Format
                cmbTimeFormat.Items.Add ( new ComboBoxEnumerationFormatter<TimeFormat> ( TimeFormat.Relative, Resources.IDS_TIMEFORMAT_RELATIVE ) );
                cmbTimeFormat.Items.Add ( new ComboBoxEnumerationFormatter<TimeFormat> ( TimeFormat.AbsoluteLocal, Resources.IDS_TIMEFORMAT_ABSOLUTELOCAL ) );
                cmbTimeFormat.Items.Add ( new ComboBoxEnumerationFormatter<TimeFormat> ( TimeFormat.AbsoluteUTC, Resources.IDS_TIMEFORMAT_ABSOLUTEUTC ) );

                // Setpoint Storage Info
                pbSetpointStorage.BackgroundImage = ImageHelper.GetResizedImageFromIcon ( StandardIcons.VistaInformation, 16, 16 );

                //
                // Init Tooltips
                //
                String temp = String.Format ( Resources.IDS_TOOLTIP_SETPOINT_INFO, Environment.NewLine );
                // The resource strings are used as format templates, and Environment.NewLine fills
                // the first placeholder so the tooltip text can break across lines.
                toolTip.SetToolTip ( pbSetpointStorage, temp );

                // Averaging
                temp = String.Format ( Resources.IDS_TOOLTIP_AVERAGING_MODE, Environment.NewLine );
                toolTip.SetToolTip ( lblAveraging, temp );
                toolTip.SetToolTip ( cmbAveragingMethod, temp );

                toolTip.SetToolTip ( lblAveragingDuration, Resources.IDS_TOOLTIP_AVERAGING_DURATION );
                toolTip.SetToolTip ( cmbAveragingInterval, Resources.IDS_TOOLTIP_AVERAGING_INTERVAL );

                toolTip.SetToolTip ( lblAveragingCycleEvents, Resources.IDS_TOOLTIP_AVERAGING_NUMSAMPLES );
                toolTip.SetToolTip ( nudAveragingCycleEvents, Resources.IDS_TOOLTIP_AVERAGING_NUMSAMPLES );

                temp = Resources.IDS_TOOLTIP_SHOW_RTFDB_AVERAGE_WARNING;
                toolTip.SetToolTip ( cbShowRTFDBAverageWarning, temp );

                // Setpoints
                temp = String.Format ( Resources.IDS_TOOLTIP_SETPOINTMANAGER_OUTPUTFILETYPE, Environment.NewLine, "CSV", "XML (" + Resources.IDS_OPENS_EXCEL + ")" );
                toolTip.SetToolTip ( lblSetpointOutput, temp );
                toolTip.SetToolTip ( cmbSetpointOutput, temp );
                
                // Over-ride help type
                HelpButtonWPF hb = ( elementHost1.Child as HelpButtonWPF );
                // The help button is reached through the ElementHost's Child, which the designer
                // set to helpButtonWPF1, and is retargeted to the options help topic.
                hb.HelpTopicType = ContextHelpTopicType.PowerWizardOptions;
            } );
        }


        protected virtual void SetupUI ( ) {

            // Averaging
            this.cbShowRTFDBAverageWarning.Checked = ShowRTFDBAverageWarning;
            // Both combos were filled in InitUI, which runs first, so the selection here has items
            // to match.
            SetSelectedAveragingSettingsUI ( cmbAveragingMethod, cmbAveragingInterval, AveragerSettings );

            // Setpoint Output
            SetSelectedSetpointManagerOutputUI ( cmbSetpointOutput, SetpointManagerOutputFileType );

            // Time Format
            SetSelectedTimeFormatUI ( cmbTimeFormat, SelectedTimeFormat );

            // Update UI Enable/Visible etc
            UpdateAveragingCombo ( );
        }


        /// <summary>
        /// Syncs every averaging control to one settings object: mode and interval selection, the
        /// sample count range and value, and which controls show. A null settings object leaves the
        /// sample value untouched and hides the interval combo and the sample controls, because
        /// each lifted Mode comparison against null is false. It also keeps the duration label
        /// enabled, since null is not equal to Instant.
        /// </summary>
        private void SetSelectedAveragingSettingsUI ( ComboBox comboAveragingMethod, ComboBox comboAveragingInterval, IPWAveragerSettings averagerSettings ) {

            // Update Combo to Selected Settings
            this.InvokeOnUI ( ( ) => {

                // Mode
                AveragingModeComboItem.SetSelectedAveragingMode ( comboAveragingMethod, averagerSettings );

                // Interval
                IntervalComboItem.SetSelectedAveragingInterval ( comboAveragingInterval, averagerSettings?.Interval );

                // Number of Samples
                updatingAveragingUI = true;
                nudAveragingCycleEvents.Minimum = MinimumSamples ( averagerSettings?.Mode );
                this.nudAveragingCycleEvents.Maximum = MaximumSamples ( averagerSettings?.Mode );

                // Minimum and Maximum are set before Value because NumericUpDown throws
                // ArgumentOutOfRangeException for a Value outside Minimum..Maximum. The ranges
                // are: CyclicStable 1 to 100, AllStable 2 to 10000, and other modes 1 to 10000. A
                // programmatic Value change raises ValueChanged, which is hooked to the averaging
                // handler.
                if ( averagerSettings != null ) {
                    // Clamps the stored count into the new range. For example, a stored 1 under
                    // AllStable becomes Max(1, 2) = 2, and a stored 500 under CyclicStable becomes
                    // Min(500, 100) = 100.
                    nudAveragingCycleEvents.Value = Math.Min ( Math.Max ( averagerSettings.Samples, nudAveragingCycleEvents.Minimum ), nudAveragingCycleEvents.Maximum );
                }

                // Visibility Setting
                this.lblAveragingDuration.Enabled = ( averagerSettings?.Mode != PWAveragingMode.Instant );
                // Only Timed and TimedStable use an interval, so the combo shows just for those
                // two modes.
                this.cmbAveragingInterval.Visible = ( averagerSettings?.Mode == PWAveragingMode.Timed || averagerSettings?.Mode == PWAveragingMode.TimedStable );
                this.cmbAveragingInterval.Enabled = ( this.cmbAveragingInterval.Visible );

                // Visibility Setting
                this.lblAveragingCycleEvents.Visible = ( averagerSettings?.Mode == PWAveragingMode.AllStable || averagerSettings?.Mode == PWAveragingMode.CyclicStable );
                // The sample count applies only to AllStable and CyclicStable; the NumericUpDown
                // below follows the same rule as this label.
                this.lblAveragingCycleEvents.Enabled = ( this.lblAveragingCycleEvents.Visible );

                // Visibility Setting
                this.nudAveragingCycleEvents.Visible = ( averagerSettings?.Mode == PWAveragingMode.AllStable || averagerSettings?.Mode == PWAveragingMode.CyclicStable );
                this.nudAveragingCycleEvents.Enabled = ( this.nudAveragingCycleEvents.Visible );

                // Cleared last, after every property change that could raise an averaging event
                // has been made.
                updatingAveragingUI = false;
            } );

        }


        /// <summary>
        /// Selects the item whose enum value matches; if none matches, the current selection is
        /// left as it is. Once handlers are hooked, setting SelectedItem raises
        /// SelectedIndexChanged, which writes the same value back through the setter.
        /// </summary>
        private void SetSelectedSetpointManagerOutputUI ( ComboBox comboSetpointOutput, PWSetpointManagerOutputFileType setpointManagerOutputFileType ) {

            // Update Combobox to Match preference / setpoint manager
            this.InvokeOnUI ( ( ) => {
                foreach ( object item in comboSetpointOutput.Items ) {
                    if ( item is ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType> ) {
                        ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType> comboItem = item as ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType>;
                        if ( comboItem.Value == setpointManagerOutputFileType ) {
                            comboSetpointOutput.SelectedItem = item;
                        }
                    }
                }
            } );
        }


        /// <summary>
        /// Uses the same matching as the output combo, applied to the time format combo that
        /// callers pass in under the parameter name comboSetpointOutput.
        /// </summary>
        private void SetSelectedTimeFormatUI ( ComboBox comboSetpointOutput, TimeFormat timeFormat ) {

            // Update Combobox to Match preference / setpoint manager
            this.InvokeOnUI ( ( ) => {
                foreach ( object item in comboSetpointOutput.Items ) {
                    if ( item is ComboBoxEnumerationFormatter<TimeFormat> ) {
                        ComboBoxEnumerationFormatter<TimeFormat> comboItem = item as ComboBoxEnumerationFormatter<TimeFormat>;
                        if ( comboItem.Value == timeFormat ) {
                            comboSetpointOutput.SelectedItem = item;
                        }
                    }
                }
            } );
        }


        /// <summary>
        /// When cycle averaging is on, the method combo is disabled so the mode cannot be changed
        /// from this panel.
        /// </summary>
        private void UpdateAveragingCombo ( ) {

            // Default Setpoint settings cannot undergo changes
            if ( GetType ( ) == typeof ( SetpointSettingsDefault ) ) {
                return;
            }

            // Enable / Disable Averaging Settings UI depending on Preferences
            cmbAveragingMethod.Enabled = !Preferences.Instance.UseCycleAveraging;
        }

#endregion


#region Hooks


        /// <summary>
        /// Removing a delegate that is not attached does nothing in C#, so unhooking first keeps
        /// each handler attached exactly once even if this is called again.
        /// </summary>
        private void HookUIControls ( ) {

            // Unhook for safety - ignore already unhooked messages!
            this.UnhookUIControls ( );

            // UI Handling
            this.cmbAveragingMethod.SelectionChangeCommitted += this.cmbAveragingSetting_SelectionChangeCommitted;
            this.cmbAveragingInterval.SelectionChangeCommitted += this.cmbAveragingSetting_SelectionChangeCommitted;
            // All three averaging inputs share one handler, which rebuilds the whole settings
            // object from the current mode combo, interval combo and sample count.
            this.nudAveragingCycleEvents.ValueChanged += this.cmbAveragingSetting_SelectionChangeCommitted;
            this.cbShowRTFDBAverageWarning.CheckedChanged += this.cbShowRTFDBAverageWarning_CheckedChanged;
            this.cmbSetpointOutput.SelectedIndexChanged += this.cmbSetpointOutput_SelectedIndexChanged;
            this.cmbTimeFormat.SelectedIndexChanged += this.cmbTimeFormat_SelectedIndexChanged;
        }


        private void UnhookUIControls ( ) {

            // UI Handling
            this.cmbAveragingMethod.SelectionChangeCommitted -= this.cmbAveragingSetting_SelectionChangeCommitted;
            this.cmbAveragingInterval.SelectionChangeCommitted -= this.cmbAveragingSetting_SelectionChangeCommitted;
            this.nudAveragingCycleEvents.ValueChanged -= this.cmbAveragingSetting_SelectionChangeCommitted;
            this.cbShowRTFDBAverageWarning.CheckedChanged -= this.cbShowRTFDBAverageWarning_CheckedChanged;
            this.cmbSetpointOutput.SelectedIndexChanged -= this.cmbSetpointOutput_SelectedIndexChanged;
            this.cmbTimeFormat.SelectedIndexChanged -= this.cmbTimeFormat_SelectedIndexChanged;
        }


#endregion


#region UI Event Handlers

        /// <summary>
        /// Builds a new averager settings object from the current controls and stores it through
        /// the abstract setter. When the preference allows it, switching from a mode outside
        /// TimedStable/AllStable into one of them first shows a Continue/Cancel warning. For
        /// example, Timed to TimedStable warns, while TimedStable to AllStable does not, since
        /// formula-database averaging was already in use.
        /// </summary>
        private void cmbAveragingSetting_SelectionChangeCommitted ( object sender, EventArgs e ) {
            if ( updatingAveragingUI ) {
                return;
            }
            AveragingModeComboItem selectedAveragingType = ( cmbAveragingMethod.SelectedItem as AveragingModeComboItem );
            IntervalComboItem selectedAveragingInterval = ( cmbAveragingInterval.SelectedItem as IntervalComboItem );

            // Check if RT formula database settings need switching
            PWAveragingMode prevMode = AveragerSettings.Mode;
            PWAveragingMode selectedMode = selectedAveragingType.Mode;
            bool usingRTFDBAveraging = ( prevMode == PWAveragingMode.TimedStable || prevMode == PWAveragingMode.AllStable );
            bool enablingRTFDBAveraging = ( selectedMode == PWAveragingMode.TimedStable || selectedMode == PWAveragingMode.AllStable );

            if ( enablingRTFDBAveraging && !usingRTFDBAveraging && Preferences.Instance.ShowRTFDBAverageWarning ) {

                // Create custom dialog asking User if they would like to continue
                var cntrl = new ContentDoNotShowAgain ( );
                var title = new CustomDialog_UserControls.LabelControl {
                    LabelText = String.Format ( Resources.IDS_RTFDBAVERAGING_ENABLED_MESSAGE, Environment.NewLine )
                };

                // Show Message
                PerceptionMessageBox messageBox = new PerceptionMessageBox ( ) {
                    ContentControl = cntrl,
                    TitleControl = title,
                    PerceptionMessageBoxButtons = PerceptionMessageBoxButtons.ContinueCancel,
                    MessageBoxIcon = MessageBoxIcon.Warning,
                    Text = System.Windows.Forms.Application.ProductName
                };

                // The dialog is shown modal to this panel, so the code below runs only after the
                // user answers. On Cancel only the mode combo is put back to the stored mode and
                // nothing is written. On Continue the do-not-show-again choice is saved to
                // Preferences before the new settings are applied.
                DialogResult result = messageBox.ShowDialog ( this );

                messageBox?.Dispose ( );
                messageBox = null;

                // Cancel exit, reset control
                if ( result == DialogResult.Cancel ) {

                    // Reset Combo Back to Actual Settings
                    AveragingModeComboItem.SetSelectedAveragingMode ( cmbAveragingMethod, AveragerSettings );

                    // Exit
                    return;
                }

                // Update Preferences based on check box
                Preferences.Instance.ShowRTFDBAverageWarning = ( !cntrl.DontShowAgain );
            }

            // Apply New Settings. The count is kept within the selected mode's range, as the refresh shows it.
            int samples = Math.Min ( Math.Max ( ( int ) nudAveragingCycleEvents.Value, MinimumSamples ( selectedMode ) ), MaximumSamples ( selectedMode ) );
            // The clamp uses the selected mode, not the old one: a count of 500 moved to
            // CyclicStable is stored as 100, and a count of 1 moved to AllStable is stored as 2.
            // The setter may trigger a property change that calls back into
            // PreferencesPropertyChanged. That refresh sets updatingAveragingUI, so the
            // ValueChanged it causes does not re-enter this handler.
            AveragerSettings = new AveragerSettings ( selectedMode, selectedAveragingInterval.Value, samples );
        }

        /// <summary>
        /// The sample count range of an averaging mode: CyclicStable 1 to 100, AllStable 2 to
        /// 10000, and other modes 1 to 10000.
        /// </summary>
        private static int MinimumSamples ( PWAveragingMode? mode ) => mode == PWAveragingMode.AllStable ? 2 : 1;
        /// <summary>
        /// A null mode (no settings) fails both comparisons, giving the 1 to 10000 range.
        /// </summary>
        private static int MaximumSamples ( PWAveragingMode? mode ) => mode == PWAveragingMode.CyclicStable ? 100 : 10000;

        /// <summary>
        /// Writes the box state straight to the store on every toggle, including a toggle made by
        /// PreferencesPropertyChanged when the stored value differs.
        /// </summary>
        private void cbShowRTFDBAverageWarning_CheckedChanged ( object sender, EventArgs e ) {
            ShowRTFDBAverageWarning = cbShowRTFDBAverageWarning.Checked;
        }

        private void cmbSetpointOutput_SelectedIndexChanged ( object sender, EventArgs e ) {
            ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType> item = cmbSetpointOutput.SelectedItem as ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType>;

            // SelectedItem is null when the combo has no selection, and nothing is written then.
            if ( item == null ) {
                return;
            }

            SetpointManagerOutputFileType = item.Value;
        }

        private void cmbTimeFormat_SelectedIndexChanged ( object sender, EventArgs e ) { 

            ComboBoxEnumerationFormatter<TimeFormat> item = cmbTimeFormat.SelectedItem as ComboBoxEnumerationFormatter<TimeFormat>;

            // Follows the same rule as the output combo: with no selection there is nothing to
            // store.
            if ( item == null ) {
                return;
            }

            SelectedTimeFormat = item.Value;
        }


        #endregion

        #region Preferences Handler

        /// <summary>
        /// Refresh entry point for subclasses. They call it with a property name after the backing
        /// store changes, and it re-reads the value through the abstract getter and updates only
        /// the matching controls. Names not listed here are ignored.
        /// </summary>
        protected void PreferencesPropertyChanged ( object sender, PropertyChangedEventArgs e ) {

            switch ( e.PropertyName ) {
                case "AveragerSettings": 
                    // Routes through SetSelectedAveragingSettingsUI so the updatingAveragingUI
                    // flag covers the programmatic Value change.
                    SetSelectedAveragingSettingsUI ( cmbAveragingMethod, cmbAveragingInterval, AveragerSettings );
                    break;

                case "SetpointManagerOutputFileType":
                    SetSelectedSetpointManagerOutputUI ( cmbSetpointOutput, SetpointManagerOutputFileType );
                    break;

                case "SelectedTimeFormat":
                    SetSelectedTimeFormatUI ( cmbTimeFormat, SelectedTimeFormat );
                    break;

                case "ShowRTFDBAverageWarning":
                    // Setting Checked to the value it already has raises no CheckedChanged, so
                    // this does not loop back through the setter.
                    cbShowRTFDBAverageWarning.Checked = ShowRTFDBAverageWarning;
                    break;

                // Output Change
                case "UseCycleAveraging":
                    UpdateAveragingCombo ( );
                    break;

                default:
                    // Nothing to do!
                    break;
            }
        }
        #endregion

        #region Setpoint Manager Wrappers

        /// <summary>
        /// Each panel variant decides where these values live; the current-settings subclass maps
        /// them to the Preferences and SetpointManager singletons.
        /// </summary>
        protected abstract IPWAveragerSettings AveragerSettings { get; set; }
        protected abstract PWSetpointManagerOutputFileType SetpointManagerOutputFileType {get;set;}
        protected abstract TimeFormat SelectedTimeFormat {get;set;}
        protected abstract Boolean ShowRTFDBAverageWarning {get;set;}


        #endregion
    }
}
