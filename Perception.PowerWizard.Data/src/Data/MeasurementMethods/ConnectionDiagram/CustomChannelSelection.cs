using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    /// <summary>
    /// Base of the connection diagrams whose channels the user picks one by one in combo boxes
    /// (a custom setup), for measurement methods with requirements of type <typeparamref name="T"/>.
    /// Each combo box stands for one slot: a channel type and a phase.
    /// </summary>
    internal class CustomChannelSelection<T> : UserControl where T : IPWConfigurationSetupRequirements
    {
        /// <summary>
        /// One entry of a channel combo box; an entry without channel empties the slot.
        /// </summary>
        protected class ChannelItem
        {
            public ChannelItem(IPWChannel channel)
            {
                Channel = channel;
            }

            public IPWChannel Channel { get; }

            public override string ToString()
            {
                return Channel == null ? Resources.IDS_NONE : (string.IsNullOrEmpty(Channel.UserName) ? Channel.Name : Channel.UserName);
            }
        }

        protected IPWMeasurementMethod _measurementMethod;
        bool _filling;
        readonly List<Tuple<Label, ComboBox, PWChannelType, int>> _slots = new List<Tuple<Label, ComboBox, PWChannelType, int>>();

        /// <summary>
        /// Adds a labelled combo box for the slot of phase <paramref name="phase"/> (1-based) of
        /// <paramref name="channelType"/>; the diagrams without a drawing of their own list their
        /// slots this way, one row each.
        /// </summary>
        protected void AddSlot(string label, PWChannelType channelType, int phase)
        {
            var lbl = new Label { Text = label, AutoSize = true };
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
            Controls.Add(lbl);
            Controls.Add(combo);
            _slots.Add(Tuple.Create(lbl, combo, channelType, phase));
            HookComboBox(combo);
        }

        protected IPWMeasurementMethod MeasurementMethod { get { return _measurementMethod; } }

        protected void SetMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            if (_measurementMethod is INotifyPropertyChanged oldMethod)
            {
                oldMethod.PropertyChanged -= NotifyMeasurementMethodProperty_PropertyChanged;
            }
            _measurementMethod = measurementMethod;
            if (_measurementMethod is INotifyPropertyChanged newMethod)
            {
                newMethod.PropertyChanged += NotifyMeasurementMethodProperty_PropertyChanged;
            }
        }

        /// <summary>
        /// A new or changed setup of the measurement method is shown again.
        /// </summary>
        protected virtual void NotifyMeasurementMethodProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IPWMeasurementMethod.ConfigSetup))
            {
                SetConfigSetup(_measurementMethod?.ConfigSetup);
            }
        }

        /// <summary>
        /// Fills the combo boxes from <paramref name="configSetup"/>.
        /// </summary>
        protected virtual void SetConfigSetup(IPWConfigSetup configSetup)
        {
            foreach (var slot in _slots)
            {
                FillChannelCombo(configSetup, slot.Item2, slot.Item4 - 1, slot.Item3);
            }
        }

        protected virtual void PositionLabels()
        {
            int top = 4;
            foreach (var slot in _slots)
            {
                slot.Item1.Location = new System.Drawing.Point(4, top + 4);
                slot.Item2.Location = new System.Drawing.Point(120, top);
                top += slot.Item2.Height + 6;
            }
        }

        /// <summary>
        /// The phase (1-based) of the slot a combo box stands for.
        /// </summary>
        protected virtual int GetPhaseFromControl(object callingControl)
        {
            return _slots.Find(slot => slot.Item2 == callingControl)?.Item4 ?? 1;
        }

        /// <summary>
        /// The channel type of the slot a combo box stands for.
        /// </summary>
        protected virtual PWChannelType GetTypeFromControl(object control)
        {
            return _slots.Find(slot => slot.Item2 == control)?.Item3 ?? PWChannelType.None;
        }

        /// <summary>
        /// Lists in <paramref name="combo"/> the channel in slot <paramref name="index"/> (0-based)
        /// of <paramref name="channelType"/> and the unused channels that can take its place.
        /// </summary>
        protected void FillChannelCombo(IPWConfigSetup configSetup, ComboBox combo, int index, PWChannelType channelType)
        {
            if (combo == null)
            {
                return;
            }
            _filling = true;
            try
            {
                combo.Items.Clear();
                combo.Items.Add(new ChannelItem(null));
                IPWConfigSetupInfo setupInfo = configSetup?.ConfigSetupInfo;
                IReadOnlyList<IPWChannel> slots = (setupInfo as ConfigSetupInfo)?.GetChannels(channelType, true);
                IPWChannel current = (slots != null && index < slots.Count) ? slots[index] : null;
                ChannelItem selected = combo.Items[0] as ChannelItem;
                if (current != null)
                {
                    selected = new ChannelItem(current);
                    combo.Items.Add(selected);
                }
                IPWHardwareManager hardwareManager = _measurementMethod?.PowerWizardChannelManager;
                if (setupInfo != null && hardwareManager != null)
                {
                    foreach (IPWChannel channel in hardwareManager.GetAvailableChannels(setupInfo, channelType, index + 1))
                    {
                        if (channel != current)
                        {
                            combo.Items.Add(new ChannelItem(channel));
                        }
                    }
                }
                combo.SelectedItem = selected;
            }
            finally
            {
                _filling = false;
            }
        }

        protected void HookComboBox(ComboBox combo)
        {
            if (combo != null)
            {
                combo.SelectedIndexChanged += ChannelSelectionHandler;
            }
        }

        protected void UnhookComboBox(ComboBox combo)
        {
            if (combo != null)
            {
                combo.SelectedIndexChanged -= ChannelSelectionHandler;
            }
        }

        /// <summary>
        /// Puts the channel picked in a combo box into its slot of the measurement method's setup.
        /// A method without setup gets an empty one first.
        /// </summary>
        protected void ChannelSelectionHandler(object sender, EventArgs e)
        {
            if (_filling || _measurementMethod == null)
            {
                return;
            }
            IPWChannel channel = ((sender as ComboBox)?.SelectedItem as ChannelItem)?.Channel;
            int phase = GetPhaseFromControl(sender);
            PWChannelType channelType = GetTypeFromControl(sender);

            ConfigSetupInfo setupInfo = _measurementMethod.ConfigSetup?.ConfigSetupInfo as ConfigSetupInfo;
            if (setupInfo == null)
            {
                setupInfo = _measurementMethod.PowerWizardChannelManager?.CreateEmptyConfiguration(_measurementMethod.Requirements, channel?.Provider) as ConfigSetupInfo;
                if (setupInfo == null)
                {
                    return;
                }
                setupInfo.SetChannel(channelType, phase, channel);
                _measurementMethod.CreateConfigSetup(setupInfo);
            }
            else
            {
                setupInfo.SetChannel(channelType, phase, channel);
            }
            SetConfigSetup(_measurementMethod.ConfigSetup);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SetMeasurementMethod(null);
                foreach (var slot in _slots)
                {
                    UnhookComboBox(slot.Item2);
                }
            }
            base.Dispose(disposing);
        }
    }
}
