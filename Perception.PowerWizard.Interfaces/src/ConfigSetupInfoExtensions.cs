using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    public static class ConfigSetupInfoExtensions
    {
        private static readonly PWChannelType[] s_channelTypes =
        {
            PWChannelType.Voltage, PWChannelType.Current, PWChannelType.DigitalSpeed, PWChannelType.DigitalTorque,
            PWChannelType.AnalogSpeed, PWChannelType.AnalogTorque,
        };

        /// <summary>
        /// The channel type under which the setup info lists the channel (the first of voltage, current, digital
        /// speed, digital torque, analog speed, analog torque); None when it does not list it.
        /// </summary>
        public static PWChannelType GetChannelType(this IPWConfigSetupInfo configSetupInfo, IPWChannel channel)
        {
            if (configSetupInfo == null || channel == null)
                return PWChannelType.None;
            foreach (PWChannelType channelType in s_channelTypes)
            {
                IReadOnlyList<IPWChannel> channels = configSetupInfo.GetChannels(channelType);
                if (channels != null && new List<IPWChannel>(channels).Contains(channel))
                    return channelType;
            }
            return PWChannelType.None;
        }
    }
}
