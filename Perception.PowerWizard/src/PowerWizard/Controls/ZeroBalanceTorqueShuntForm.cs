/*
 * Lets the user pick one in-use measurement channel and zero it, undo its zero, or run a timed
 * digital shunt on it, while a meter shows the selected channel's data. InitSettings takes a
 * hardware manager, fills the transducer list with wrapped zero-capable channels gathered by
 * GetZeroChannels, and subscribes to the manager's PropertyChanged. Changes to AcquisitionState
 * then feed SetAcquisitionStateUI, which enables the controls only while acquisition is Stopped or
 * Running. The shunt sequence runs on a worker task and updates the form through QueueOnUI.
 * Disposal unhooks both the manager and the control events.
 */
using DevExpress.XtraEditors;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls.Extended_Controls;
using Perception.DXperience;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.SensorManagement;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard.Controls
{
    public partial class ZeroBalanceTorqueShuntForm : PerceptionForm
    {
        /// <summary>
        /// The manager that InitSettings last received; it stays null until then. It is kept so the
        /// PropertyChanged subscription can be removed on the next InitSettings call or on dispose.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager = null;

        public ZeroBalanceTorqueShuntForm()
        {
            // The designer controls must exist before InitUI styles them and HookUI attaches
            // handlers.
            InitializeComponent();
            InitUI();
            HookUI();

            this.Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            // Removing the handler stops the manager's event from keeping a reference to this
            // disposed form and from calling into it.
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            UnhookUI();
            _powerWizardHardwareManager = null;
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                meter.NameFontColor = System.Drawing.Color.White;
                meter.UnitsFontColor = System.Drawing.Color.White;
                meter.BackColor = System.Drawing.Color.Transparent;
                meter.BorderColor = ColorHelper.SELDAVIK_DARK_BLUE;
                meter.NameBackColor = ColorHelper.SELDAVIK_RACING_GREEN;
                meter.UnitsBackColor = System.Drawing.Color.FromArgb(119, 174, 84);
                meter.UpdateOnValueChange = true;

                btnZero.Image = Perception.Common.ImageHelper.GetResizedImageFromIcon(Resources.ZeroBalanceIcon, 24, 24);
                btnUndoZero.Image = Perception.Common.ImageHelper.GetResizedImageFromIcon(Resources.ZeroBalanceUndoIcon, 24, 24);

                toolTip1.SetToolTip(lblTransducer, Resources.IDS_TOOLTIP_SHUNT_LABEL);
                toolTip1.SetToolTip(cmbTransducer, Resources.IDS_TOOLTIP_SHUNT_SELECT);
                toolTip1.SetToolTip(pbWarning, Resources.IDS_TOOLTIP_SHUNT_WARNING);
                toolTip1.SetToolTip(btnShuntNow, Resources.IDS_TOOLTIP_SHUNT_SEQUENCE);
                toolTip1.SetToolTip(btnZero, Resources.IDS_TOOLTIP_SHUNT_ZERO);
                toolTip1.SetToolTip(btnUndoZero, Resources.IDS_TOOLTIP_SHUNT_UNDO_ZERO);
                toolTip1.SetToolTip(btnClose, Resources.IDS_TOOLTIP_SHUNT_CLOSE);

                // Sets the idle caption that the shunt sequence restores when it ends.
                SetShuntButtonText(Resources.IDS_SHUNT_NOW);
            });
        }

        private void SetShuntButtonText(string text)
        {
            // Goes through QueueOnUI because the worker task in StartShuntSequence calls this
            // every second.
            this.QueueOnUI(() =>
            {
                btnShuntNow.Text = text;
            });
        }

        private void SetShuntDialogEnabled(bool enabled)
        {
            this.QueueOnUI(() =>
            {
                this.Enabled = enabled;
            });
        }

        private void StartShuntSequence(IPWDigitalShuntChannel digitalShuntChannel)
        {
            if (digitalShuntChannel == null)
            {
                return;
            }

            // The whole form stays disabled for the full sequence, so no second shunt, zero or
            // channel change can start while the shunt is active.
            SetShuntDialogEnabled(false);
            // Runs on a worker task so the one-second sleeps do not block the UI thread. The whole
            // sequence takes 5 + 3 + 5 = 13 seconds.
            Task.Factory.StartNew(() =>
            {
                digitalShuntChannel.Shunt(true);

                int secondsCounter = 5;
                for (int i = secondsCounter; i > 0; i--)
                {
                    // The caption counts down 5, 4, 3, 2, 1, once per second, while the shunt is
                    // on.
                    SetShuntButtonText(string.Format(Resources.IDS_SHUNT_ON, i));
                    Thread.Sleep(1000);
                }

                secondsCounter = 3;
                for (int i = secondsCounter; i > 0; i--)
                {
                    SetShuntButtonText(string.Format(Resources.IDS_SHUNT_HOLD, i));
                    Thread.Sleep(1000);
                }

                // Releases the shunt after 5 + 3 = 8 seconds on. The last 5-second countdown then
                // runs with the shunt off before the form is enabled again.
                digitalShuntChannel.Shunt(false);

                secondsCounter = 5;
                for (int i = secondsCounter; i > 0; i--)
                {
                    SetShuntButtonText(string.Format(Resources.IDS_SHUNT_OFF, i));
                    Thread.Sleep(1000);
                }

                SetShuntDialogEnabled(true);
                SetShuntButtonText(Resources.IDS_SHUNT_NOW);

            }).ContinueWith(t =>
            {
                var sequenceException = t.Exception;
                try { digitalShuntChannel.Shunt(false); } catch (Exception) { }
                SetShuntDialogEnabled(true);
                SetShuntButtonText(Resources.IDS_SHUNT_NOW);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        private void ZeroBalanceChannel(IPWZeroChannel zeroChannel)
        {
            if (zeroChannel != null)
          { 
              zeroChannel.Zero();
            }
        }

        private void UndoZeroBalanceChannel(IPWZeroChannel zeroChannel)
        {
            if (zeroChannel != null)
            {
              zeroChannel.UndoZero();
            }
        }

        private void SetAcquisitionStateUI(PWAcquisitionState acquisitionState)
        {
            this.QueueOnUI(() =>
            {
                ZeroChannelWrapper selectedZeroChannel = cmbTransducer?.SelectedItem as ZeroChannelWrapper;

                // Any acquisition state other than Stopped or Running disables all four controls.
                bool runningOrStopped = (acquisitionState == PWAcquisitionState.Stopped || acquisitionState == PWAcquisitionState.Running);

                // The list is enabled only when there is something to choose. For example, with
                // one item the list is disabled, but the buttons can still be enabled for that
                // item.
                cmbTransducer.Enabled = (cmbTransducer.Items.Count > 1) && runningOrStopped;
                // Shunt needs a selection whose channel also implements IPWDigitalShuntChannel.
                // Zero and Undo need only a channel.
                btnShuntNow.Enabled = runningOrStopped &&
                    selectedZeroChannel?.ShuntChannel != null &&
                    cmbTransducer.Items.Count > 0;
                btnZero.Enabled = runningOrStopped &&
                    selectedZeroChannel?.Channel != null &&
                    cmbTransducer.Items.Count > 0;
                btnUndoZero.Enabled = runningOrStopped &&
                    selectedZeroChannel?.Channel != null &&
                    cmbTransducer.Items.Count > 0;

            });
        }

        private IPWZeroChannel GetSelectedZeroChannel()
        {
            ZeroChannelWrapper selectedZeroChannel = cmbTransducer?.SelectedItem as ZeroChannelWrapper;
            return selectedZeroChannel?.Channel;
        }

        internal static IReadOnlyList<IPWZeroChannel> GetZeroChannels(IPWHardwareManager powerWizardHardwareManager)
        {
            List<IPWZeroChannel> zeroChannels = new List<IPWZeroChannel>();

            // Builds a flat list of zero-capable channels. Channels appear in manager order, and
            // within each channel in the order of the six type queries below. Channels that are
            // not in use are skipped.
            ReadOnlyObservableCollection<IPWChannel> channels = powerWizardHardwareManager.Channels;
            if (channels != null)
            {
                foreach (IPWChannel channel in channels)
                {
                    if (channel != null && channel.InUse)
                    {
                        AddChannels(zeroChannels, channel?.Setup, PWChannelType.Bridge);
                        AddChannels(zeroChannels, channel?.Setup, PWChannelType.Dc);
                        AddChannels(zeroChannels, channel?.Setup, PWChannelType.Frequency);
                        AddChannels(zeroChannels, channel?.Setup, PWChannelType.Pressure);
                        AddChannels(zeroChannels, channel?.Setup, PWChannelType.Temperature);
                        AddChannels(zeroChannels, channel?.Setup, PWChannelType.Thermocouple);
                    }
                }
            }

            return zeroChannels;
        }

        private static void AddChannels(List<IPWZeroChannel> zeroChannels, IPWConfigSetup setup, PWChannelType channelType)
        {
            // Queries the setup for one channel type. A null setup or a null result adds nothing.
            var bridgeChannels = setup?.GetChannels(channelType);
            if (bridgeChannels != null)
            {
                foreach (var channel in bridgeChannels)
                {
                    IPWZeroChannel zeroChannel = channel as IPWZeroChannel;
                    // Keeps only channels that implement IPWZeroChannel. Any channel already in
                    // the list, by List.Contains equality, is skipped, so a channel returned under
                    // two types appears once.
                    if (zeroChannel != null && !zeroChannels.Contains(zeroChannel))
                    {
                        zeroChannels.Add(zeroChannel);
                    }
                }
            }
        }

        internal void InitSettings(IPWHardwareManager powerWizardHardwareManager)
        {
            // Empties the list and unhooks the previous manager before switching. Calling this
            // again with another manager therefore does not leave old items or a subscription to
            // the old manager.
            cmbTransducer.DisposeAndClearItems();
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);

            _powerWizardHardwareManager = powerWizardHardwareManager;
            if (_powerWizardHardwareManager == null)
            {
                // With a null manager the list stays empty and no event is hooked. The buttons
                // keep whatever enabled state they last had.
                return;      
            }

            HookPowerWizardHardwareManager(_powerWizardHardwareManager);

            IReadOnlyList<IPWZeroChannel> zeroChannels = GetZeroChannels(powerWizardHardwareManager);
            foreach (IPWZeroChannel zeroChannel in zeroChannels)
            {
                if (zeroChannel != null)
                {
                    ZeroChannelWrapper zeroChannelWrapper = new ZeroChannelWrapper(zeroChannel);
                    cmbTransducer.Items.Add(zeroChannelWrapper);
                }
            }

            cmbTransducer.Enabled = cmbTransducer.Items.Count > 1;
            if (cmbTransducer.Items.Count > 0)
            {
                // Setting SelectedIndex in code does not raise SelectionChangeCommitted, which
                // WinForms raises only for user selection. The handler is therefore called
                // directly to bind the meter and tooltip to the first channel.
                cmbTransducer.SelectedIndex = 0;
                cmbTransducer_SelectionChangeCommitted(cmbTransducer, EventArgs.Empty);
            }

            // Applies the current state at once, because PropertyChanged only reports later
            // changes. This also overrides the list enabling set just above.
            SetAcquisitionStateUI(_powerWizardHardwareManager.AcquisitionState);
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // Managers that do not implement INotifyPropertyChanged are accepted. The UI then
            // reflects only the state read in InitSettings.
            var powerWizardHardwareManagerInpc = powerWizardHardwareManager as INotifyPropertyChanged;
            if (powerWizardHardwareManagerInpc != null)
            {
                powerWizardHardwareManagerInpc.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            var powerWizardHardwareManagerInpc = powerWizardHardwareManager as INotifyPropertyChanged;
            if (powerWizardHardwareManagerInpc != null)
            {
                powerWizardHardwareManagerInpc.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void HookUI()
        {
            btnShuntNow.Click += btnShuntNow_Click;
            btnZero.Click += btnZero_Click;
            btnUndoZero.Click += btnUndoZero_Click;
            cmbTransducer.SelectionChangeCommitted += cmbTransducer_SelectionChangeCommitted;
        }

        private void UnhookUI()
        {
            btnShuntNow.Click -= btnShuntNow_Click;
            btnZero.Click -= btnZero_Click;
            btnUndoZero.Click -= btnUndoZero_Click;
            cmbTransducer.SelectionChangeCommitted -= cmbTransducer_SelectionChangeCommitted;
        }

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWHardwareManager.AcquisitionState):
                    // The new state is read from the sender, not from the stored field.
                    IPWHardwareManager powerWizardHardwareManager = sender as IPWHardwareManager;
                    if (powerWizardHardwareManager != null)
                    {
                        SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);
                    }
                    break;
                default:
                    break;
            }
        }

        private void btnShuntNow_Click(object sender, EventArgs e)
        {
            // A null selection, for example on an empty list, does nothing. A selection without a
            // shunt channel reaches StartShuntSequence, which returns on null.
            ZeroChannelWrapper selectedZeroChannel = cmbTransducer.SelectedItem as ZeroChannelWrapper;

            if (selectedZeroChannel == null)
            {
                return;
            }

            StartShuntSequence(selectedZeroChannel.ShuntChannel);
        }

        private void btnZero_Click(object sender, EventArgs e)
        {
            IPWZeroChannel zeroChannel = GetSelectedZeroChannel();
            if (zeroChannel == null)
            {
                return;
            }

            ZeroBalanceChannel(zeroChannel);
        }

        private void btnUndoZero_Click(object sender, EventArgs e)
        {
            IPWZeroChannel zeroChannel = GetSelectedZeroChannel();
            if (zeroChannel == null)
            {
                return;
            }

            UndoZeroBalanceChannel(zeroChannel);
        }

        private void cmbTransducer_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ZeroChannelWrapper selectedZeroChannel = cmbTransducer?.SelectedItem as ZeroChannelWrapper;
            // Enabling here depends only on the new selection; acquisition state is applied
            // elsewhere.
            btnShuntNow.Enabled =
                selectedZeroChannel?.ShuntChannel != null &&
                cmbTransducer.Items.Count > 0;
            btnZero.Enabled =
                selectedZeroChannel?.Channel != null &&
                cmbTransducer.Items.Count > 0;
            btnUndoZero.Enabled =
                selectedZeroChannel?.Channel != null &&
                cmbTransducer.Items.Count > 0;

            // With no selection or no channel, the tooltip and meter keep showing the previously
            // selected channel.
            if (selectedZeroChannel == null)
            {
                return;
            }

            var tempZeroChannel = selectedZeroChannel.Channel;
            if (tempZeroChannel == null)
            {
                return;
            }

            toolTip1.SetToolTip(cmbTransducer, selectedZeroChannel.ToString());
            // Points the meter at the channel's data source name, so its readings follow the
            // selected transducer.
            meter.SetPoolEntryNames(tempZeroChannel.DataSourceName, null);
        }

        private void TorqueShuntForm_MouseMove(object sender, MouseEventArgs e)
        {
            // GetChildAtPoint also returns disabled children. The hint text of a greyed-out button
            // under the pointer is therefore still shown, for 3000 ms, centred on that control.
            Control ctrl = this.GetChildAtPoint(e.Location);
            Control ctrl2 = new Control();

            if (ctrl != null)
            {
                string str = toolTip1.GetToolTip(ctrl);
                // ShowAlways lets the tooltip appear even when the form is not the active window.
                toolTip1.ShowAlways = true;
                toolTip1.Show(str, ctrl, ctrl.Width / 2, ctrl.Height / 2, 3000);
                ctrl2 = ctrl;
            }
            else
            {
                if (ctrl2 != null)
                {
                    toolTip1.Hide(ctrl2);
                    ctrl2 = null;
                }
            }
        }
    }

    /// <summary>
    /// A list item for one zero-capable channel. It also supplies the shunt interface when the
    /// channel has one, and the "name: sensor" text used as the list tooltip.
    /// </summary>
    internal class ZeroChannelWrapper
    {
        internal ZeroChannelWrapper(IPWZeroChannel zeroChannel)
        {
            Channel = zeroChannel;
            // The sensor name is read once, here. Later changes to the channel's Sensor are not
            // reflected in ToString.
            SensorName = zeroChannel?.Sensor;
        }

        public override string ToString()
        {
            String toolTipText = String.Format("{0}: {1}", Channel.Name, SensorName);
            // Every sensor-name part separator is replaced by a space. For example, "Ch1: A" +
            // separator + "B" becomes "Ch1: A B".
            toolTipText = toolTipText.Replace(String.Format("{0}", SensorManager.SENSORNAMEPARTSPLITTER), " ");
            return toolTipText;
        }

        public IPWZeroChannel Channel { get; set; }

        /// <summary>
        /// Is null when the channel does not implement IPWDigitalShuntChannel, which keeps the
        /// Shunt button disabled for that selection.
        /// </summary>
        public IPWDigitalShuntChannel ShuntChannel => Channel as IPWDigitalShuntChannel;
        public string SensorName{ get; set; }
    }
}
