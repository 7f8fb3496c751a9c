/*
 * Binds one checkbox to the first analog torque channel of a mechanical configuration.
 * SetupControl copies that channel's invert flag into the checkbox and enables the box only when
 * inverting is possible; after that, ticking the box writes the new flag back to the same channel.
 */
using System.Linq;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Inverts the sign of the torque channel of a mechanical configuration, where the channel
    /// allows it.
    /// </summary>
    internal class MechanicalTorqueInvertProperties : UserControl
    {
        readonly CheckBox _invert = new CheckBox { Dock = DockStyle.Top, AutoSize = true, Text = "Invert torque" };
        IPWAnalogTorqueChannel _channel;

        public MechanicalTorqueInvertProperties()
        {
            Controls.Add(_invert);
            AutoSize = true;
            _invert.CheckedChanged += (s, e) =>
            {
                if (_channel != null && _channel.InvertTorque != _invert.Checked)
                {
                    _channel.InvertTorque = _invert.Checked;
                }
            };
        }

        internal void SetupControl(IPWMechanicalConfigSetup mechanicalConfigSetup, IPWSetup powerWizardSetup)
        {
            // The channel is cleared before the checkbox is set, so CheckedChanged cannot write
            // the refreshed value into the previous channel. It is assigned again only after both
            // checkbox properties are set.
            _channel = null;
            var channel = mechanicalConfigSetup?.ConfigSetupInfo?.GetChannels(PWChannelType.AnalogTorque)?.OfType<IPWAnalogTorqueChannel>().FirstOrDefault();
            _invert.Checked = channel?.InvertTorque ?? false;
            _invert.Enabled = channel?.InvertTorquePossible ?? false;
            _channel = channel;
        }
    }
}
