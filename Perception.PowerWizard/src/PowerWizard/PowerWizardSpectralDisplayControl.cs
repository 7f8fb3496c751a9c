/*
 * Wraps a PowerWizardSpectralDisplay in a sheet component that registers as a consumer with a data
 * slicer and freezes or defrosts the display as a frozen-state object changes. SetupControl
 * attaches the slicer first, then the frozen source, the linked display and the caption, and
 * finally enables the control only when a slicer was given. Start and stop notifications are
 * forwarded to the display, while data arrival is ignored. Most ISheetComponent members are empty
 * or return defaults. On disposal it detaches from both the frozen source and the slicer.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Core.Property;
using Perception.Components;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    public partial class PowerWizardSpectralDisplayControl : UserControl, IPWDataConsumer, ISheetComponent, ISerializable
    {
        #region Variables

        /// <summary>
        /// Written by SetIdentifier but not read anywhere in this class.
        /// </summary>
        private string _identifier = String.Empty;
        private IPWDataSlicer _dataSlicer;
        private IPWFrozen _powerWizardFrozen;

        #endregion

        #region Constructor and Disposer

        public PowerWizardSpectralDisplayControl()
        {
            // This call is required by the designer.
            InitializeComponent();

            // Double buffering with painting done only in WM_PAINT limits flicker, and turning
            // ResizeRedraw off means a resize does not force a full repaint.
            SetStyle(ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            InitUI();
            // While _dataSlicer is still null, this only leaves the field null and registers
            // nothing.
            SetDataSlicer(null);
            Disposed += OnDisposed;

            HookUIControls();
        }

        /// <summary>
        /// Runs from the Disposed event, so the control stops being a consumer and property-change
        /// handler once it is disposed.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnHookUIControls();

            SetPowerWizardFrozen(null);
            SetDataSlicer(null);
        }

        #endregion Constructor and Disposer

        #region Public Methods

        /// <summary>
        /// SetupUI reads the field just set by SetDataSlicer, so passing a null slicer leaves the
        /// control disabled.
        /// </summary>
        internal void SetupControl(IPWDataSlicer dataSlicer, PowerWizardDisplayControl linkedDisplay, string identifier, IPWFrozen powerWizardFrozen)
        {

            SetDataSlicer(dataSlicer);
            SetPowerWizardFrozen(powerWizardFrozen);
            powerWizardFFTDisplay?.SetLinkedDisplay(linkedDisplay);
            SetIdentifier(identifier);
            SetupUI(_dataSlicer);
        }

        internal void UpdateIdentifier(string identifier)
        {
            SetIdentifier(identifier);
        }

        internal void SetLiveAllowed(bool liveAllowed)
        {
            powerWizardFFTDisplay?.SetLiveAllowed(liveAllowed);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// The old slicer is unregistered before the field is overwritten, so the control is never
        /// registered with two slicers; passing the current slicer again unregisters it and then
        /// registers it again.
        /// </summary>
        private void SetDataSlicer(IPWDataSlicer dataSlicer)
        {
            _dataSlicer?.UnregisterConsumer(this);
            _dataSlicer = dataSlicer;
            _dataSlicer?.RegisterConsumer(this);
        }

        /// <summary>
        /// The handler moves from the previous frozen source to the new one, so a replaced source
        /// no longer freezes or defrosts the display.
        /// </summary>
        private void SetPowerWizardFrozen(IPWFrozen powerWizardFrozen)
        {
            (_powerWizardFrozen as INotifyPropertyChanged).UnhookPropertyChanged(OnFrozenPropertiesChanged);

            _powerWizardFrozen = powerWizardFrozen;

            (_powerWizardFrozen as INotifyPropertyChanged).HookPropertyChanged(OnFrozenPropertiesChanged);
        }

        private void SetIdentifier(string identifier)
        {
            _identifier = identifier;

            SetIdentifierUI(identifier);
        }

        /// <summary>
        /// A null identifier gives the empty caption resource; any other value, including an empty
        /// string, is formatted into the caption resource, so "A" becomes Format(caption, "A").
        /// </summary>
        private void SetIdentifierUI(string identifier)
        {
            this.InvokeOnUI(() =>
            {
                string displayName = Resources.IDS_POWERWIZARDSPECTRALDISPLAY_CAPTION_EMPTY;

                if (identifier != null)
                {
                    displayName = string.Format(Resources.IDS_POWERWIZARDSPECTRALDISPLAY_CAPTION, identifier);
                }

                powerWizardFFTDisplay.SetDisplayName(displayName);
            });
        }

        /// <summary>
        /// Enabled is true only when a non-null slicer was supplied.
        /// </summary>
        private void SetupUI(IPWDataSlicer dataSlicer)
        {
            this.InvokeOnUI(() =>
            {
                this.Enabled = (dataSlicer != null);
            });
        }

        #endregion Private Methods

        #region UI Methods

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {

            });
        }

        private void HookUIControls()
        {

        }

        private void UnHookUIControls()
        {

        }

        /// <summary>
        /// Every property change re-reads Frozen whatever its name; only a value equal to true
        /// freezes, and a null source or any other value defrosts.
        /// </summary>
        private void OnFrozenPropertiesChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_powerWizardFrozen != null && _powerWizardFrozen.Frozen == true)
            {
                powerWizardFFTDisplay.Freeze();
                return;
            }

            powerWizardFFTDisplay.Defrost();
        }


        #endregion UI Methods

        #region IPWDataConsumer Methods

        /// <summary>
        /// Slice notifications are ignored; the display does not receive data through this control.
        /// </summary>
        void IPWDataConsumer.DataAvailable(double start, double end, PWDataSliceReason reason, string firstMissingDataProvider)
        {
        }

        /// <summary>
        /// The display's Started call is made here, on Starting, while Started below does nothing.
        /// </summary>
        void IPWDataConsumer.Starting()
        {
            powerWizardFFTDisplay?.Started();
        }

        void IPWDataConsumer.Started()
        {
        }

        void IPWDataConsumer.Stopped()
        {
            powerWizardFFTDisplay?.Stopped();
        }

        PWConsumerType IPWDataConsumer.ConsumerType
        {
            get { return PWConsumerType.SpectralDisplay; }
        }

        #endregion IPWDataConsumer Methods

        #region ISheetComponent Members
        /// <summary>
        /// Only Enter is forwarded, to the control's own Enter event; the other events discard
        /// subscribers, so they never fire.
        /// </summary>
        event EventHandler ISheetComponent.Enter
        {
            add { Enter += value; }
            remove { Enter -= value; }
        }

        event System.EventHandler ISheetComponent.UserNameChanged
        {
            add { }
            remove { }
        }

        event System.EventHandler ISheetComponent.DeleteRequested
        {
            add { }
            remove { }
        }

        event System.EventHandler ISheetComponent.ToolItemsUpdated
        {
            add { }
            remove { }
        }

        event System.EventHandler ISheetComponent.RebuildDynamicMenuRequested
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Reads and writes go straight to the inner display's Display.
        /// </summary>
        bool ISheetComponent.IsActive
        {
            get { return powerWizardFFTDisplay.Display.IsActive; }
            set
            {
                powerWizardFFTDisplay.Display.IsActive = value;
            }
        }

        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        bool ISheetComponent.ComponentVisible { get; set; }

        String ISheetComponent.UserName
        {
            get { return String.Empty; }
            set { }
        }

        bool ISheetComponent.HeaderVisible { get; set; }

        /// <summary>
        /// No dynamic menu or toolbar items are provided.
        /// </summary>
        ToolStripItem[] ISheetComponent.GetDynamicMenu() { return null; }

        ToolStripItem[] ISheetComponent.GetDynamicToolBar() { return null; }

        void ISheetComponent.PostLoad() { }

        void ISheetComponent.UpdateDynamicMenuStatus() { }

        void ISheetComponent.UpdateDynamicToolBarStatus() { }

        /// <summary>
        /// Nothing is written, so serialization stores no state for this control.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context) { }

        void ISheetComponent.OpenProperties() { }

        void ISheetComponent.DeleteComponent() { }
        #endregion ISheetComponent Members

        /// <summary>
        /// components owns the tooltip; base.Dispose raises Disposed, which runs OnDisposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
