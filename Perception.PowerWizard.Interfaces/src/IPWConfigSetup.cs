using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// The channel configuration a measurement method uses.
    /// </summary>
    public interface IPWConfigSetup : System.ComponentModel.INotifyPropertyChanged, IPWConfigViaKeyValuePairs
    {
        IPWConfigSetupInfo ConfigSetupInfo { get; }

        IPWMeasurementMethod MeasurementMethod { get; }

        IReadOnlyList<PWOptionalFormulas> OptionalFormulas { get; }

        bool Valid { get; }

        IReadOnlyList<IPWChannel> GetChannels(PWChannelType channelType, bool useHardwareChannels = false);

        IReadOnlyList<IPWFormulaInput> GetChannelFormulaInputs(PWChannelType channelType);

        /// <summary>
        /// The real-time (<paramref name="rtfdb"/> true) or post-processing formula database of
        /// the setup's hardware.
        /// </summary>
        IPWFormulaDatabase GetDatabase(bool rtfdb);

        /// <summary>
        /// Releases the channels and hooks when the setup is replaced.
        /// </summary>
        void Cleanup();
    }
}
