using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
    public interface IPWHardwareManager : System.ComponentModel.INotifyPropertyChanged
    {
        ReadOnlyObservableCollection<IPWChannel> Channels { get; }

        /// <summary>
        /// Resolves a channel from its identifier.
        /// </summary>
        IPWChannel GetChannelFromID(IPWChannelID identifier);

        // setup of configs in powerwizard
        IReadOnlyList<IPWConfigSetupInfo> GetPossibleConfigurations(IPWConfigurationSetupRequirements request);

        /// <summary>
        /// Builds an empty configuration for the request, bound to the given hardware provider.
        /// </summary>
        IPWConfigSetupInfo CreateEmptyConfiguration(IPWConfigurationSetupRequirements request,
            IPWHardwareProvider provider);

        /// <summary>
        /// Phase selects which phase of the configuration the returned channels are for.
        /// </summary>
        IReadOnlyList<IPWChannel> GetAvailableChannels(IPWConfigSetupInfo setupInfo, PWChannelType type, int Phase);

        /// <summary>
        /// Returns whether the provider was added to Providers.
        /// </summary>
        bool RegisterChannelProvider(IPWHardwareProvider provider);

        /// <summary>
        /// Returns whether the provider was removed from Providers.
        /// </summary>
        bool UnregisterChannelProvider(IPWHardwareProvider provider);

        IReadOnlyList<IPWHardwareProvider> Providers { get; }

        IPWHardwareProvider GetProviderByType(System.Type provider_type);

        // setup of configs in POWER35
        void GetConfig(ref Dictionary<string, string> hwConfig);

        /// <summary>
        /// Applies hardware settings taken from the string key-value dictionary.
        /// </summary>
        void SetConfig(ref Dictionary<string, string> hwConfig);

        PWAcquisitionState AcquisitionState { get; set; }

        IReadOnlyList<double> AvailableAcquisitionSampleRatesFast { get; }

        double AcquisitionSampleRateFast { get; set; }

        IReadOnlyList<double> AvailableAcquisitionSampleRatesSlow { get; }

        double AcquisitionSampleRateSlow { get; set; }

        void GenerateTrigger();

        /// <summary>
        /// Rewrites name in place into a form accepted as a channel or data source name.
        /// </summary>
        void MakeValidName(ref string name);

        /// <summary>
        /// true if memory database for real time formulas (RTFDB) could be fully initialized
        /// false otherwise
        /// 
        /// This should be used in GUI part to determine if we can select certain formulas (e.g. shunt correction)
        /// </summary>
        bool RealTimeFormulaDatabaseInitialized { get; }

        /// <summary>
        /// The real-time formula database of the registered providers (the first that has one).
        /// </summary>
        IPWFormulaDatabase RealTimeFormulaDatabase { get; }
    }
}
