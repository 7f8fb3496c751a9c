using System;

namespace Perception.Interfaces
{
    /// <summary>The outcome of loading an experiment; Error is combined with the reason.</summary>
    [Flags]
    public enum LoadExperimentResult
    {
        Success = 0,
        Error = 0x1,
        Failed = 0x2,
        Cancelled = 0x4,
        MeasureBusy = 0x8,
        SavingData = 0x10,
        UnknownMeasure = 0x20,
        NotAllowed_AnalysisMode = 0x40,
        NotAllowed_CurrentlySaving = 0x80,
        NotAllowed_OfflineMode = 0x100,
        DisplayFileGenerated = 0x200,
    }
}
