using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Describes one possible channel configuration of a measurement method.
    /// </summary>
    public interface IPWConfigSetupInfo : System.ComponentModel.INotifyPropertyChanged
    {
        IPWConfigurationSetupRequirements Requirements { get; }

        IReadOnlyList<IPWChannel> Channels { get; }

        IReadOnlyList<IPWChannel> GetChannels(PWChannelType channelType, bool useHardwareChannels = false);

        IPWConfigSetup CreateSetup(IPWMeasurementMethod measurementMethod);

        /// <summary>
        /// Takes the channels named in <paramref name="channelConfig"/> back from the hardware.
        /// </summary>
        void ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig);

        /// <summary>Assigns the channel to the phase (or side).</summary>
        void SetChannel(IPWChannel channel, int phase);

        /// <summary>Takes every channel off the setup.</summary>
        void RemoveChannels();
    }

}
