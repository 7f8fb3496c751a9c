/*
 * Shows one measurement point as an enable checkbox above three child property panels, and keeps
 * both in step. SetupControl swaps in the point, the point's current measurement method and the
 * setup's hardware manager. It passes the point on to the child panels, then refreshes the
 * checkbox state, the visibility of the cycle-detector panel and whether the checkbox can be used.
 * Each Set method unhooks the object it replaces before hooking the new one, so property-change
 * events from these three objects re-run only the matching refresh. Ticking the box writes Enabled
 * back to the point inside a deferred deploy.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Interfaces;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    internal partial class ConnectorProperties : UserControl
    {
        #region Member variables
        /// <summary>
        /// Point being edited; its PropertyChanged and Disposing events are hooked while it is held
        /// here.
        /// </summary>
        private IPWMeasurementPoint _measurementPoint;
        /// <summary>
        /// Held apart from the point so that the old method can still be unhooked after the point's
        /// MeasurementMethod has changed.
        /// </summary>
        private IPWMeasurementMethod _measurementMethod;
        /// <summary>
        /// Its AcquisitionState decides whether the enable checkbox can be used.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;
        #endregion

        #region Construction/destruction
        public ConnectorProperties()
        {
            InitializeComponent();
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            // Passing null unhooks nothing and hooks nothing, because the type tests in the Hook
            // methods fail on null; the fields just start out null.
            SetMeasurementPoint(null);
            SetMeasurementMethod(null);
            SetPowerWizardHardwareManager(null);

            Disposed += OnDisposed;

            // Hooked last, after InitializeComponent has created cbEnable.
            HookUIControls();
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Asks Windows to paint this window and its children bottom-to-top with double
                // buffering, which reduces flicker when the child panels redraw.
                cp.ExStyle |= 0x02000000; // WS_EX_COMPOSITED 
                return cp;
            }
        }
        /// <summary>
        /// Removes this control's handlers from the checkbox and from the three model objects, so
        /// their later events no longer reach a disposed control.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnHookUIControls();
            SetPowerWizardHardwareManager(null);
            SetMeasurementMethod(null);
            SetMeasurementPoint(null);
        }
        #endregion

        #region Methods to access data
        /// <summary>
        /// The point must be set before the method, because SetMeasurementMethod reads
        /// MeasurementMethod from the point. If powerWizardSetup is null, the manager becomes null,
        /// and SetEnabledUI then disables the checkbox.
        /// </summary>
        internal void SetupControl(IPWMeasurementPoint measurementPoint, IPWSetup powerWizardSetup)
        {
            SetMeasurementPoint(measurementPoint);
            SetMeasurementMethod(measurementPoint);
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);

            measurementMethodProperties.SetupControl(measurementPoint, powerWizardSetup);
            measurementPointProperties.SetupControl(measurementPoint, powerWizardSetup);
            cycleDetectProperties.SetupControl(measurementPoint, powerWizardSetup);
            SetMeasurementPointEnabledUI(_measurementPoint);
            SetVisibleUI(_measurementPoint);
            SetEnabledUI(_powerWizardHardwareManager);
        }
        /// <summary>
        /// Unhooking before assigning means that passing the same object again leaves exactly one
        /// subscription, not two.
        /// </summary>
        private void SetMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            UnhookMeasurementPoint(_measurementPoint);
            _measurementPoint = measurementPoint;
            HookMeasurementPoint(_measurementPoint);
        }
        private void SetMeasurementMethod(IPWMeasurementPoint measurementPoint)
        {
            UnhookMeasurementMethod(_measurementMethod);
            _measurementMethod = measurementPoint?.MeasurementMethod;
            HookMeasurementMethod(_measurementMethod);
        }
        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }
        /// <summary>
        /// The checkbox handler is detached while Checked is set, so this programmatic change does
        /// not run cbEnable_CheckedChanged and write back to the point or start a deploy. A null
        /// point shows as unchecked.
        /// </summary>
        private void SetMeasurementPointEnabledUI(IPWMeasurementPoint measurementPoint)
        {
            this.InvokeOnUI(() =>
            {
                UnHookUIControls();
                cbEnable.Checked = measurementPoint?.Enabled ?? false;
                HookUIControls();
            });
        }
        private void SetVisibleUI(IPWMeasurementPoint measurementPoint)
        {
            this.InvokeOnUI(() =>
            {
                // Shown only when there is a point, it has a method, and that method has a
                // non-null ConfigSetup.
                cycleDetectProperties.Visible = measurementPoint?.MeasurementMethod?.ConfigSetup != null;
            });
        }
        private void SetEnabledUI(IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // Null-conditional comparison: a null manager gives null == Off, which is false,
                // so the checkbox is usable only while a manager exists and acquisition is Off.
                bool enabled = powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Off;
                cbEnable.Enabled = enabled;
            });
        }
        #endregion

        #region Hooking
        /// <summary>
        /// Objects that don't implement INotifyPropertyChanged or IPWDisposing are simply not
        /// watched for those events.
        /// </summary>
        private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint is INotifyPropertyChanged pc)
                pc.PropertyChanged += OnMeasurementPointPropertyChanged;

            if (measurementPoint is IPWDisposing px)
                px.Disposing += OnMeasurementPointDisposing;
        }
        private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint is INotifyPropertyChanged pc)
                pc.PropertyChanged -= OnMeasurementPointPropertyChanged;

            if (measurementPoint is IPWDisposing px)
                px.Disposing -= OnMeasurementPointDisposing;
        }
        private void HookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            if (measurementMethod is INotifyPropertyChanged pc)
                pc.PropertyChanged += OnMeasurementMethodPropertyChanged;

            if (measurementMethod is IPWDisposing px)
                px.Disposing += OnMeasurementMethodDisposing;
        }
        private void UnhookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            if (measurementMethod is INotifyPropertyChanged pc)
                pc.PropertyChanged -= OnMeasurementMethodPropertyChanged;

            if (measurementMethod is IPWDisposing px)
                px.Disposing -= OnMeasurementMethodDisposing;
        }
        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged pc)
                pc.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;

            if (powerWizardHardwareManager is IPWDisposing px)
                px.Disposing += OnPowerWizardHardwareManagerDisposing;
        }
        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged pc)
                pc.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;

            if (powerWizardHardwareManager is IPWDisposing px)
                px.Disposing -= OnPowerWizardHardwareManagerDisposing;
        }
        private void HookUIControls()
        {
            cbEnable.CheckedChanged += cbEnable_CheckedChanged;
        }
        private void UnHookUIControls()
        {
            cbEnable.CheckedChanged -= cbEnable_CheckedChanged;
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Other property names are ignored. A MeasurementMethod change first moves the
        /// subscription to the new method, then re-evaluates the cycle-detector visibility from it.
        /// </summary>
        private void OnMeasurementPointPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWMeasurementPoint.Enabled):
                    SetMeasurementPointEnabledUI(_measurementPoint);
                    break;

                case nameof(IPWMeasurementPoint.MeasurementMethod):
                    SetMeasurementMethod(_measurementPoint);
                    SetVisibleUI(_measurementPoint);
                    break;
            }
        }
        /// <summary>
        /// Only unhooks the sender. The field keeps its reference until the next
        /// SetMeasurementPoint call.
        /// </summary>
        private void OnMeasurementPointDisposing(object sender, EventArgs e)
        {
            UnhookMeasurementPoint(sender as IPWMeasurementPoint);
        }
        private void OnMeasurementMethodDisposing(object sender, EventArgs e)
        {
            UnhookMeasurementMethod(sender as IPWMeasurementMethod);
        }
        private void OnMeasurementMethodPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWMeasurementMethod.ConfigSetup):
                    SetVisibleUI(_measurementPoint);
                    break;
            }
        }
        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWHardwareManager.AcquisitionState):
                    SetEnabledUI(_powerWizardHardwareManager);
                    break;
            }
        }
        private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }
        /// <summary>
        /// Validity is sampled on both sides of the Enabled change. Example: a point with Valid
        /// true that is unchecked gives before = false; checking it gives after = true, so
        /// EndDeferDeploy receives true. If the point counts as invalid both before and after, it
        /// receives false.
        /// </summary>
        private void cbEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (_measurementPoint == null)
                return;

            bool validBefore = IsValid(_measurementPoint);

            Deployer.Instance.BeginDeferDeploy();

            _measurementPoint.Enabled = cbEnable.Checked;

            bool validAfter = IsValid(_measurementPoint);

            Deployer.Instance.EndDeferDeploy(validBefore || validAfter);
        }
        /// <summary>
        /// A disabled point counts as invalid whatever its Valid flag says; only an enabled point
        /// reports Valid.
        /// </summary>
        private bool IsValid(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint == null)
                return false;

            if (!(measurementPoint.Enabled))
                return false;

            return measurementPoint.Valid;
        }
        #endregion
    }
}
