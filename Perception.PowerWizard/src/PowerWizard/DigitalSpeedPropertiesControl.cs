/*
 * Edits the reference-pulse settings of a digital speed channel: use, invert, angle offset, and a
 * button that opens the offset-angle dialog. The constructor sets tooltips and copies the
 * channel's values into the controls before hooking control events, so the first fill does not
 * write back. The checkboxes react to Click, which a programmatic change to Checked does not
 * raise. The numeric box reacts to ValueChanged, which does fire on programmatic changes.
 * UpdateChannelProperties re-reads the channel through SetupUI.
 */
using System;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Controls;
using Perception.Dialogues;
using Perception.PowerWizard.Dialogs;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    public partial class DigitalSpeedPropertiesControl : UserControl, IChannelPropertiesControl
    {
        private readonly IPWSetup _powerWizardSetup;
        private readonly IPWMechanicalConfigSetup _configSetup;
        public DigitalSpeedPropertiesControl(IPWChannel channel, IPWSetup powerWizardSetup, IPWMechanicalConfigSetup configSetup)
        {
            InitializeComponent();
            // A channel of any other type leaves Channel null. SetupUI and every handler then
            // return early, and the controls keep their designer defaults.
            Channel = channel as IPWDigitalSpeedChannel;
            _powerWizardSetup = powerWizardSetup;
            _configSetup = configSetup;
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            InitUI();
            SetupUI();

            Disposed += OnDisposed;
            HookUIControls();
        }
        private void OnDisposed(object sender, EventArgs e)
        {
            UnHookUIControls();
        }
        /// <summary>
        /// Every handler returns without writing while this is null.
        /// </summary>
        protected IPWDigitalSpeedChannel Channel { get; set; }
        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                //Reference Pulse
                toolTip.SetToolTip(cbUseReferencePulse, Resources.IDS_TOOLTIP_REFERENCEPULSE_USE);
                toolTip.SetToolTip(cbInvertReferencePulse, Resources.IDS_TOOLTIP_REFERENCEPULSE_INVERT);
                toolTip.SetToolTip(lblReferencePulseAngleOffset, Resources.IDS_TOOLTIP_REFERENCEPULSE_ANGLEOFFSET);
                toolTip.SetToolTip(nudReferencePulseAngleOffset, Resources.IDS_TOOLTIP_REFERENCEPULSE_ANGLEOFFSET);
                toolTip.SetToolTip(btnOffsetAngle, Resources.IDS_TOOLTIP_EVALUATE_OFFSET_ANGLE);
            });
        }
        private void SetupUI()
        {
            if(Channel == null)
                return;

            this.InvokeOnUI(() =>
            {
                SetUseReferencePulseUI(Channel);
                SetInvertReferencePulseUI(Channel);
                SetReferencePulseAngleOffsetUI(Channel);
            });
        }
        private void SetReferencePulseAngleOffsetUI(IPWDigitalSpeedChannel powerWizardDigitalSpeedChannel)
        {
            this.InvokeOnUI(() =>
            {
                // A null channel shows 0. The offset must lie within the box's Minimum to Maximum
                // range (the designer sets the maximum to 360), or setting Value throws.
                double referencePulseAngleOffset = powerWizardDigitalSpeedChannel?.ReferencePulseAngleOffset ?? 0;
                nudReferencePulseAngleOffset.Value = (decimal)referencePulseAngleOffset;
            });
        }
        private void SetInvertReferencePulseUI(IPWDigitalSpeedChannel powerWizardDigitalSpeedChannel)
        {
            this.InvokeOnUI(() =>
            {
                bool invertReferencePulse = powerWizardDigitalSpeedChannel?.InvertReferencePulse ?? false;
                cbInvertReferencePulse.Checked = invertReferencePulse;
            });
        }
        private void SetUseReferencePulseUI(IPWDigitalSpeedChannel powerWizardDigitalSpeedChannel)
        {
            this.InvokeOnUI(() =>
            {
                bool useReferencePulse = powerWizardDigitalSpeedChannel?.UseReferencePulse ?? false;
                cbUseReferencePulse.Checked = useReferencePulse;
                cbInvertReferencePulse.Enabled = useReferencePulse;
                // The invert checkbox, offset label, numeric box and offset button are usable only
                // while the reference pulse is used; with UseReferencePulse false, all four are
                // disabled.
                lblReferencePulseAngleOffset.Enabled = nudReferencePulseAngleOffset.Enabled = btnOffsetAngle.Enabled = useReferencePulse;
                // The button is hidden only when the config setup's method is a mixed
                // analog/digital torque-speed one. A null _configSetup fails the type test, so the
                // button stays visible.
                btnOffsetAngle.Visible = !(_configSetup?.MeasurementMethod is IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod);
            });
        }
        private void HookUIControls()
        {
            cbUseReferencePulse.Click += cbUseReferencePulse_Click;
            cbInvertReferencePulse.Click += cbInvertReferencePulse_Click;
            nudReferencePulseAngleOffset.ValueChanged += nudReferencePulseAngleOffset_ValueChanged;
            btnOffsetAngle.Click += btnOffsetAngle_Click;
        }
        private void UnHookUIControls()
        {
            cbUseReferencePulse.Click -= cbUseReferencePulse_Click;
            cbInvertReferencePulse.Click -= cbInvertReferencePulse_Click;
            nudReferencePulseAngleOffset.ValueChanged -= nudReferencePulseAngleOffset_ValueChanged;
            btnOffsetAngle.Click -= btnOffsetAngle_Click;
        }
        private void cbInvertReferencePulse_Click(object sender, EventArgs e)
        {
            if(Channel == null)
                return;

            Channel.InvertReferencePulse = cbInvertReferencePulse.Checked;
        }
        private void cbUseReferencePulse_Click(object sender, EventArgs e)
        {
            if(Channel == null)
                return;

            Channel.UseReferencePulse = cbUseReferencePulse.Checked;
        }
        /// <summary>
        /// When SetupUI changes the offset while hooked, this assigns the value just read straight
        /// back to Channel.
        /// </summary>
        private void nudReferencePulseAngleOffset_ValueChanged(object sender, EventArgs e)
        {
            if (Channel == null)
                return;

            Channel.ReferencePulseAngleOffset = (double)nudReferencePulseAngleOffset.Value;
        }
        /// <summary>
        /// Modal dialog; the using block disposes it after it closes. Channel is passed even if it
        /// is null.
        /// </summary>
        private void btnOffsetAngle_Click(object sender, EventArgs e)
        {
            using (OffsetAngleForm offsetAngleForm = new OffsetAngleForm(_powerWizardSetup, _configSetup, Channel))
                offsetAngleForm.ShowDialog();
        }
        #region IChannelPropertiesControl Members
        /// <summary>
        /// Explicit interface members expose the typed channel and a refresh that re-reads all
        /// three settings from it.
        /// </summary>
        IPWChannel IChannelPropertiesControl.Channel => Channel;
        void IChannelPropertiesControl.UpdateChannelProperties()
        {
            SetupUI();
        }
        #endregion
    }
}
