/*
 * Presets the channels of one PWChannelType for a config setup from an array of id strings.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface IPWPreConfigureConfigSetupInfo
    {
        void SetChannels(PWChannelType channelType, string[] ids);
    }
}
