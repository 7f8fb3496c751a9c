namespace Perception.Interfaces.Help
{
    /// <summary>The context help documents (Help\&lt;Topic&gt;.pdf beside the program).</summary>
    public enum ContextHelpTopicType
    {
        None = 0,
        AcqModesOptions,
        AutomergeOfMainframeRecordings,
        DQ0TransformSettings,
        MeasurementUncertaintySettingsEfficiencies,
        MeasurementUncertaintySettingsElectricalPower,
        MeasurementUncertaintySettingsMechanicalPower,
        OffsetAngleEvaluationRoutine,
        OptionalAnalysisSettings,
        PostToExcel,
        PostUserTableToExcel,
        RecordingCreation,
        RecordingFileSettings,
        RosetteFormulaCreator,
        SampleSelectionForDesignatedMeanStdDevSignals,
        SetCycleDetectParametersFromFieldbuses,
        SetpointAndMeterAveraging,
        SetpointCollectionEditor,
        SetpointMap,
        SpectrogramDisplay,
        StartSweep,
        StopSweep,
        StorageMode,
        ePowerTorqueTransducerMeasuringTime,
        RECORDINGPREFERENCES,
        RECORDINGAUTOMERGE,
    }
}
