using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
  /// <summary>
  /// Serves one analog channel whose amplifier measures voltage and also temperature: in the Power Wizard
  /// it is used as the voltage and current channel it also is.
  /// </summary>
  class GHSVoltageCurrentTemperatureChannel : GHSVoltageAndCurrentChannel
  {
    public GHSVoltageCurrentTemperatureChannel(CtrlChannel channel, IPWHardwareProvider provider, AnalogChannelCapabilityRestrictor capaRestrictor) :
        base(channel, provider, capaRestrictor)
    {
    }
  }
}
