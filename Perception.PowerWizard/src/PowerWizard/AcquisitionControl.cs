/*
 * Hosts an acquisition user control and ties it to a power-wizard setup and the hardware manager
 * that setup exposes. SetupControl swaps in a setup, takes the hardware manager from it, and moves
 * the PropertyChanged subscriptions from the old objects to the new ones. It then sets whether the
 * control is enabled and which engine group it shows. AcquisitionState changes raised by the
 * hardware manager are sent on to SetAcquisitionStateUI. Disposal removes the handler on the
 * StartManager singleton and clears both references.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using Perception.Controls;
using Perception.Controls.Aquisition_Control.Controls;
using Perception.EngineCommon;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
	internal partial class AcquisitionControl : UserControl
	{
        /// <summary>
        /// Changed only through SetPowerWizardSetup, so the PropertyChanged subscription always
        /// matches the stored reference.
        /// </summary>
        private IPWSetup _powerWizardSetup;
        /// <summary>
        /// Taken from the setup's PowerWizardHardwareManager in SetupControl, and replaced only
        /// through SetPowerWizardHardwareManager.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;

        public AcquisitionControl()
        {
            InitializeComponent();

            this.SetStyle(ControlStyles.SupportsTransparentBackColor | 
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, false);

            // The singleton's event keeps a delegate that refers to this control until the
            // Disposed handler removes it.
            StartManager.Instance.StatusDescriptionChanged += Instance_StatusDescriptionChanged;
            // The current status is pushed once at runtime and skipped in the designer, where the
            // engine state may not exist.
            if (!IsInDesignMode)
            {
                Instance_StatusDescriptionChanged(StartManager.Instance.StatusDescription);
            }

            InitUI();
            // Passing nulls leaves the control disabled until SetupControl supplies both a setup
            // and a hardware manager.
            SetupUI(null, null);

            this.Disposed += AcquisitionControl_Disposed;

            HookUIControls();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds an extended window style bit to the parameters used when the window handle
                // is created.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        private void AcquisitionControl_Disposed(object sender, EventArgs e)
        {
            StartManager.Instance.StatusDescriptionChanged -= Instance_StatusDescriptionChanged;

            UnhookUIControls();

            // Passing null unhooks the old object, and nothing new is hooked because the hook
            // helpers return early on null.
            SetPowerWizardHardwareManager(null);
            SetPowerWizardSetup(null);
        }

        internal void SetupControl(IPWSetup powerWizardSetup)
        {
            SetPowerWizardSetup(powerWizardSetup);
            // A null setup gives a null hardware manager, which leaves the control disabled.
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
            SetupUI(_powerWizardSetup, _powerWizardHardwareManager);
        }



        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            // Unhooking before the field is overwritten matters; otherwise the handler would stay
            // attached to the old object.
            UnhookPowerWizardSetup(_powerWizardSetup);

            _powerWizardSetup = powerWizardSetup;

            HookPowerWizardSetup(_powerWizardSetup);
        }


        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);

            _powerWizardHardwareManager = powerWizardHardwareManager;

            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        private void SetupUI(IPWSetup powerWizardSetup, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // Both objects are required. For example, a setup whose hardware manager is null
                // disables the control and skips the state update.
                this.Enabled = (powerWizardSetup != null && powerWizardHardwareManager != null);
                if (powerWizardHardwareManager != null)
                {
                    SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState, true);
                }
                // The group is read from the engine on every call and is null when the engine or
                // its groups are absent.
                acquisitionUserControl.Group = GetPowerWizardGroup();
            });
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                this.acquisitionUserControl.Collapsed = true;
            });
        }

        private bool IsInDesignMode
        {
            get
            {
                if (this.DesignMode) return true;
                // The usage-mode check covers code such as this control's constructor, where
                // DesignMode can still report false because the site is not yet set.
                return System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
            }
        }

        #region LiveButton <-> Acquisition State Logic Block
        private void SetAcquisitionStateUI(PWAcquisitionState state, bool groupAvailable)
        {
            this.InvokeOnUI(() =>
            {
            });
        }
        #endregion

        private Perception.ILO.Engine.CtrlGroup GetPowerWizardGroup()
        {
            return EngineHelper.Engine?.Groups?.GroupAll;
        }


        #region Power Wizard Events Handling
        private void HookPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            // A pattern match on null fails, so null and objects that do not implement
            // INotifyPropertyChanged are both skipped.
            if (!(powerWizardSetup is INotifyPropertyChanged observableObject)) return;
            observableObject.PropertyChanged += NotifyPowerWizardSetup_PropertyChanged;
        }

        private void UnhookPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            if (!(powerWizardSetup is INotifyPropertyChanged observableObject)) return;
            observableObject.PropertyChanged -= NotifyPowerWizardSetup_PropertyChanged;
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (!(powerWizardHardwareManager is INotifyPropertyChanged observableObject)) return;
            observableObject.PropertyChanged += NotifyPowerWizardHardwareManager_PropertyChanged;
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (!(powerWizardHardwareManager is INotifyPropertyChanged observableObject)) return;
            observableObject.PropertyChanged -= NotifyPowerWizardHardwareManager_PropertyChanged;
        }
        #endregion

        private void HookUIControls()
        {
            UnhookUIControls();
            
        }

        private void UnhookUIControls()
        {
            
        }

        private void Instance_StatusDescriptionChanged(string message)
        {
            this.InvokeOnUI(() =>
            {
            });
        }


        private void NotifyPowerWizardSetup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void NotifyPowerWizardHardwareManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only AcquisitionState is handled; changes to other property names are ignored.
            switch (e.PropertyName)
            {
                case nameof(IPWHardwareManager.AcquisitionState):
                    // The state is read from the sender that raised the event, not from the stored
                    // field.
                    if (!(sender is IPWHardwareManager pwHardwareManager)) return;
                    SetAcquisitionStateUI(pwHardwareManager.AcquisitionState, true);
                    break;
            }
        }
    }
}
