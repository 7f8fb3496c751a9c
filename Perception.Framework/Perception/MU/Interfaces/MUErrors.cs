using System;

namespace Perception.MU.Interfaces
{
    /// <summary>
    /// What keeps the measurement uncertainty of a measurement method or its user settings from
    /// being computed; none when nothing does. Each check clears its own flags and sets them again
    /// when it fails.
    /// </summary>
    [Flags]
    public enum MUErrors
    {
        none = 0,
        None = none,
        /// <summary>Resetting to Validate clears every flag before a new validation run.</summary>
        Validate = none,
        AmbTemp = 0x1,
        CycleProvider = 0x2,
        SetpointDisabled = 0x10,
        RecorderNeeded = 0x20,
        ValidateRecorders = 0x40,
        ValidateRecorders2 = 0x80,
        ValidateSensors = 0x100,
        ValidateSensors2 = 0x200,
        TorqueRange = 0x400,
        ParasiticLoad = 0x800,
        MeasuringTime = 0x1000,
        SensorsCTCalibrationTime = 0x2000,
        SensorFailure0 = 0x4000,
        VoltageFailure0 = 0x8000,
        RecordersDuplicateCommon0 = 0x10000,
        VoltageRecorders0 = 0x40000,
        // The power wizard setup editor's names: aliases where the same check, else fresh bits
        NoError = none,
        ok = none,
        AmbientTemperatureError = AmbTemp,
        InvalidAmbientTemperatureRange = AmbTemp,
        ambientTemperatureParamsErr = AmbTemp,
        MU_VALID_USER_AMB_TEMP = AmbTemp,
        InvalidMeasurementTimeRange = MeasuringTime,
        ErrorIndexCntError = 0x80000,
        ExitPointSet = 0x100000,
        IC_MU_MEASUREMENT_UNCERTAINTY = 0x200000,
        InvalidPowerWizardMeasurementParameter = 0x400000,
        warningGeneral = 0x800000,
        warningCommon = 0x1000000,
        warningCurrent = 0x2000000,
        warningEnvSettings = 0x4000000,
        warningHWSettings = 0x8000000,
        warningReference = 0x10000000,
        warningShunt = 0x20000000,
    }
}
