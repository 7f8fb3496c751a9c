/*
 * Groups the settings every channel shares, each paired with its conflict flag. Every field starts
 * as its own new ChannelSetting, so none is null and each holds the default value of its type.
 */
using PerceptionDriver;

namespace Perception.Driver.Base
{
    public class CommonChannelSettingsBlock
    {
        public ChannelSetting<PlazaScMode> Mode = new ChannelSetting<PlazaScMode>();
        public ChannelSetting<bool> SamplingEnabled = new ChannelSetting<bool>();
        public ChannelSetting<bool> Enabled = new ChannelSetting<bool>();
        public ChannelSetting<string> Name = new ChannelSetting<string>();
        public ChannelSetting<int> SignalConditionerType = new ChannelSetting<int>();
    }
}
