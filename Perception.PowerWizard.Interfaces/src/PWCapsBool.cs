namespace Perception.PowerWizard.Interfaces
{
    public enum PWCapsBool
    {
        RTFDBRequired,

        AllTuplesRelated, // Data in all tuples belongs together => used for averaging in Voltage/Gear pairs (= tuples) setup
        CycleDetectSource, // Provides DirectCycleDetectionSource
        CycleEventSource, // Provides CycleEventSource
        UseDigitalSpeedPosition, // Base class for UseDigitalSpeed-related infos
        UseBackToBack, // Used for back-to-back comparison, to be used for efficiency RMS formula insertion
        AllChannelsAreRelated = AllTuplesRelated,
        CalculatedChannel = 8,
        EventChannel = 9,
        PWCB_ChannelProtectSpikes = 10,
        PWCB_ChannelZeroMultimpleTimes = 11,
        PWCB_ChannelZeroable = 12,
        PWCD_ChannelSpanVariable = 13,
        SupportsDigitalSignalSynchronization = 14,
        s_CapSupportsPostProcessing = 15,
        s_UseReferencePulseSupported = 16,
        // The setup editor's names
        ReferenceInstalled = UseDigitalSpeedPosition, // reference pulse and position come with digital speed
        CanSimultaneousSampling = 17,
    }
}
