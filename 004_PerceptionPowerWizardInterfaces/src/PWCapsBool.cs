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
    }
}
