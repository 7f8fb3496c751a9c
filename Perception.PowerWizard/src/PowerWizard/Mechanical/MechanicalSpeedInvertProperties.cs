/*
 * A check box that inverts the speed direction of the mechanical configuration's speed channel. It
 * uses the first digital speed channel if there is one, otherwise the first analog one. The box is
 * enabled only when that channel allows inversion.
 */
using System.Linq;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Inverts the direction of the speed channel (digital or analog) of a mechanical
    /// configuration, where the channel allows it.
    /// </summary>
    internal class MechanicalSpeedInvertProperties : UserControl
    {
        readonly CheckBox _invert = new CheckBox { Dock = DockStyle.Top, AutoSize = true, Text = "Invert speed" };
        IPWDigitalSpeedChannel _digitalChannel;
        IPWAnalogSpeedChannel _analogChannel;

        public MechanicalSpeedInvertProperties()
        {
            Controls.Add(_invert);
            AutoSize = true;
            _invert.CheckedChanged += (s, e) =>
            {
                if (_digitalChannel != null)
                {
                    _digitalChannel.InvertSpeed = _invert.Checked;
                }
                if (_analogChannel != null)
                {
                    _analogChannel.InvertSpeed = _invert.Checked;
                }
            };
        }

        internal void SetupControl(IPWMechanicalConfigSetup mechanicalConfigSetup, IPWSetup powerWizardSetup)
        {
            // The fields are cleared before the box is set, so the CheckedChanged event fired
            // while showing the channel's state writes to no channel. They are assigned only at
            // the end.
            _digitalChannel = null;
            _analogChannel = null;
            var info = mechanicalConfigSetup?.ConfigSetupInfo;
            var digital = info?.GetChannels(PWChannelType.DigitalSpeed)?.OfType<IPWDigitalSpeedChannel>().FirstOrDefault();
            // The analog channel is looked up only when there is no digital one, so at most one
            // channel field is set and each toggle writes to that one.
            var analog = digital == null ? info?.GetChannels(PWChannelType.AnalogSpeed)?.OfType<IPWAnalogSpeedChannel>().FirstOrDefault() : null;
            _invert.Checked = digital?.InvertSpeed ?? analog?.InvertSpeed ?? false;
            _invert.Enabled = digital?.InvertSpeedPossible ?? analog?.InvertSpeedPossible ?? false;
            _digitalChannel = digital;
            _analogChannel = analog;
        }
    }
}
