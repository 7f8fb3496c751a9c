/*
 * A collapsible panel that shows and edits the pole-pair count of a mechanical config setup.
 * SetupControl swaps in a config setup and a hardware manager, unsubscribing from the events of
 * the previous pair before subscribing to the new one, and then refreshes the UI. The panel is
 * visible only when the setup reports a drive-train capability and returns at least one drivetrain
 * torque channel. Values flow both ways: a NrPolePairs change on the setup rewrites the up-down
 * control, and editing the control writes back to the setup. UI work is routed through
 * UIInvokers.InvokeOnUI.
 */
#region

using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Core.ExtensionMethods;

#endregion

namespace Perception.PowerWizard
{
    /// <remarks>
    ///     This control is a minimal version of the MechanicalConfigSetupSelection control
    ///     that allows us to set the NrPolePairs on the Mechanical Config without having
    ///     to choose from any other options such as controller type or drive/no drive
    /// </remarks>
    public partial class MotorProperties : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Current setup. Change it only through SetMechanicalConfigSetup, so that the event
        /// subscriptions follow whichever object is held.
        /// </summary>
        private IPWMechanicalConfigSetup _mechanicalConfigSetup;
        private IPWHardwareManager _powerWizardHardwareManager;
        /// <summary>
        /// Backing field for MotorPropertiesCollapsed. Set it through the property so the icon and
        /// the row visibility stay in step.
        /// </summary>
        private bool _motorPropertiesCollapsed;

        #region Public Members

        /// <summary>Initializes a new instance of the <see cref="MotorProperties" /> class.</summary>
        public MotorProperties()
        {
            InitializeComponent();

            // Set default double buffering
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            // Resizing does not force a full repaint of the control.
            SetStyle(ControlStyles.ResizeRedraw, false);

            // InitUI starts the panel collapsed and assigns the tooltips.
            InitUI();
            // With no setup, GetChannels returns null, so channels?.Count > 0 evaluates to false
            // and the control stays hidden until SetupControl supplies a setup.
            SetupUI(null, null);

            // On dispose, the click handler is removed and both sources are set to null, which
            // unhooks their events.
            Disposed += OnDisposed;

            HookUIControls();
        }

        private void OnDisposed(object sender, System.EventArgs e)
        {
            UnHookUIControls();

            // Passing null unhooks the current object and hooks nothing, because the type-pattern
            // checks in the hook methods fail on null.
            SetPowerWizardHardwareManager(null);
            SetMechanicalConfigSetup(null);
        }

        #endregion

        /// <summary>
        /// Both fields are assigned before SetupUI runs, because SetNumPolePairsUI reads
        /// _mechanicalConfigSetup directly. A null powerWizardSetup leaves the hardware manager
        /// null.
        /// </summary>
        internal void SetupControl(IPWMechanicalConfigSetup mechanicalConfigSetup, IPWSetup powerWizardSetup)
        {
            SetMechanicalConfigSetup(mechanicalConfigSetup);
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
            SetupUI(_mechanicalConfigSetup, _powerWizardHardwareManager);
        }

        /// <summary>
        /// The old object is unhooked before the field is replaced. Passing the same object again
        /// therefore unhooks and rehooks it, leaving a single subscription.
        /// </summary>
        private void SetMechanicalConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            UnhookMechanicalConfigSetup(_mechanicalConfigSetup);

            _mechanicalConfigSetup = mechanicalConfigSetup;

            HookMechanicalConfigSetup(_mechanicalConfigSetup);
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);

            _powerWizardHardwareManager = powerWizardHardwareManager;

            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        private void SetupUI(IPWMechanicalConfigSetup mechanicalConfigSetup,
            IPWHardwareManager powerWizardHardwareManager)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                var channels = GetChannels(mechanicalConfigSetup);
                // A null or empty channel list hides the whole control.
                Visible = channels?.Count > 0;

                SetEnabledUI(powerWizardHardwareManager);
                SetNumPolePairsUI();
            });
        }

        private void InitUI()
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                // Collapse the motor properties
                MotorPropertiesCollapsed = true;

                // Set the tooltips
                toolTip.SetToolTip(tllMotorProperties, Resources.IDS_TOOLTIP_MACHINE_PROPERTIES);
                toolTip.SetToolTip(cbMotorProperties, Resources.IDS_TOOLTIP_MACHINE_PROPERTIES_COLLAPSE_EXPAND);
                toolTip.SetToolTip(lbNrlPolePairs, Resources.IDS_TOOLTIP_POLE_PAIRS);
                toolTip.SetToolTip(numPolePairs, Resources.IDS_TOOLTIP_POLE_PAIRS);
            });
        }

        private System.Collections.Generic.IReadOnlyList<IPWChannel> GetChannels(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            if (mechanicalConfigSetup == null)
            {
                return null;
            }

            System.Collections.Generic.IReadOnlyList<IPWChannel> channels = null;
            // Channels are queried only when the setup's requirements report a HasDriveTrainType
            // capability above zero. Otherwise null is returned and the panel stays hidden.
            if (mechanicalConfigSetup.ConfigSetupInfo.Requirements.GetCapability(PWCapsInt.HasDriveTrainType) > 0)
            {
                channels = mechanicalConfigSetup?.GetChannels(PWChannelType.DrivetrainTorque);
            }

            return channels;
        }

        private void SetEnabledUI(IPWHardwareManager powerWizardHardwareManager)
        {
            UIInvokers.InvokeOnUI(this, () => { var enabled = powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Stopped; });
        }

        private void SetNumPolePairsUI()
        {
            // Without a setup there is no value to show, so the control keeps its current value.
            if (_mechanicalConfigSetup == null)
            {
                return;
            }

            UIInvokers.InvokeOnUI(this,
                () =>
                {
                    // Maximum is raised before Value is assigned because NumericUpDown throws when
                    // Value falls outside Minimum..Maximum. Minimum stays at 1 from the designer,
                    // so NrPolePairs must be at least 1.
                    numPolePairs.Maximum = decimal.MaxValue;
                    // When the new value differs, this raises ValueChanged, which writes the same
                    // number back to the setup.
                    numPolePairs.Value = _mechanicalConfigSetup.NrPolePairs;
                });
        }

        /// <summary>Gets or sets whether the motor properties are collapsed.</summary>
        /// <value><c>true</c> if the motor properties are collapsed; otherwise, <c>false</c>.</value>
        private bool MotorPropertiesCollapsed
        {
            get => _motorPropertiesCollapsed;
            set
            {
                _motorPropertiesCollapsed = value;
                // The button shows the expand icon while collapsed and the collapse icon while
                // expanded.
                cbMotorProperties.Image = MotorPropertiesCollapsed
                    ? Resources.expand_simple_blue_16x16
                    : Resources.collapse_simple_blue_16x16;

                // If the control is collapsed, hide the collapsable controls
                lbNrlPolePairs.Visible = !MotorPropertiesCollapsed;
                // Only the label and the up-down are toggled; the header with its button stays
                // visible.
                numPolePairs.Visible = !MotorPropertiesCollapsed;
            }
        }

        private void HookMechanicalConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            // Subscription happens only for objects that implement these interfaces. A null object
            // fails both checks.
            if (mechanicalConfigSetup is System.ComponentModel.INotifyPropertyChanged notifyMemberFunc)
            {
                notifyMemberFunc.PropertyChanged += OnMechanicalConfigSetupPropertyChanged;
            }

            if (mechanicalConfigSetup is IPWDisposing disposing)
            {
                disposing.Disposing += OnConfigSetupDisposing;
            }
        }

        private void UnhookMechanicalConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            // This mirrors HookMechanicalConfigSetup exactly, so every handler added there is
            // removed here.
            if (mechanicalConfigSetup is System.ComponentModel.INotifyPropertyChanged notifyMemberFunc)
            {
                notifyMemberFunc.PropertyChanged -= OnMechanicalConfigSetupPropertyChanged;
            }

            if (mechanicalConfigSetup is IPWDisposing disposing)
            {
                disposing.Disposing -= OnConfigSetupDisposing;
            }
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is System.ComponentModel.INotifyPropertyChanged notifyMemberFunc)
            {
                notifyMemberFunc.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }

            if (powerWizardHardwareManager is IPWDisposing disposing)
            {
                disposing.Disposing += OnPowerWizardHardwareManagerDisposing;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is System.ComponentModel.INotifyPropertyChanged notifyMemberFunc)
            {
                notifyMemberFunc.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }

            if (powerWizardHardwareManager is IPWDisposing disposing)
            {
                disposing.Disposing -= OnPowerWizardHardwareManagerDisposing;
            }
        }

        private void HookUIControls()
        {
            // Subscribed in code rather than by the designer so that UnHookUIControls can remove
            // the handler on dispose.
            cbMotorProperties.Click += cbMotorProperties_Click;
        }

        private void UnHookUIControls()
        {
            cbMotorProperties.Click -= cbMotorProperties_Click;
        }

        private void OnMechanicalConfigSetupPropertyChanged(object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // nameof yields just "NrPolePairs", which is the name the setup raises.
                case nameof(_mechanicalConfigSetup.NrPolePairs):
                    SetNumPolePairsUI();
                    break;
            }
        }

        private void OnConfigSetupDisposing(object sender, System.EventArgs e)
        {
            // Only the subscriptions are removed; _mechanicalConfigSetup keeps its reference to
            // the disposing object.
            UnhookMechanicalConfigSetup(sender as IPWMechanicalConfigSetup);
        }

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // nameof yields "AcquisitionState", so changes to any other property are ignored.
                case nameof(_powerWizardHardwareManager.AcquisitionState):
                    SetEnabledUI(_powerWizardHardwareManager);
                    break;
            }
        }

        private void OnPowerWizardHardwareManagerDisposing(object sender, System.EventArgs e)
        {
            // As with the config setup, the field keeps its reference and only the handlers are
            // detached.
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }

        private void cbMotorProperties_Click(object sender, System.EventArgs e)
        {
            // The property setter swaps the icon and shows or hides the rows.
            MotorPropertiesCollapsed = !MotorPropertiesCollapsed;
        }

        private void numPolePairs_ValueChanged(object sender, System.EventArgs e)
        {
            // The decimal value is cast to int, which drops any fraction, and the result is
            // written to the current setup.
            _mechanicalConfigSetup.NrPolePairs = (int) numPolePairs.Value;
        }
    }
}
