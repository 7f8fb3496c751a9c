// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the codes of reported problems.
namespace Perception.Interfaces
{
    /// <summary>
    /// Code of a reported problem. The high byte gives the severity (1 warning, 2 error), the rest names
    /// the problem; providers pass their own codes.
    /// </summary>
    public enum ProblemType
    {
        None = 0,

        // Power setups the hardware cannot measure as set up.
        COMMSERVER_SETUPREADER_INCOMPLETE = 0x02000900,
        InvalidAngleSetup = 0x02000901,
        InvalidCompoenentsSetup = 0x02000902,
        MissingCompanionChannels = 0x02000903,
        NO_CYCLE_PROVIDER = 0x02000904,
        INCOMPATIBLE_CYCLE_PROVIDER = 0x02000905,
        WRONG_CYCLE_VALUE = 0x02000906,
        // The setup editor's measurement uncertainty problems
        Error_RecoderNotSet = 0x02000907,
        Error_SensorNotSet = 0x02000908,
        Error_SpeedSensorNotSet = 0x02000909,
        Error_InvalidWorkingRange = 0x0200090A,
        Error_WorkingRangeOutOfBoundaries_Nominal = 0x0200090B,
        Error_WorkingRangeOutOfBoundaries_Span = 0x0200090C,

        // Measurement uncertainty settings: the uncertainty cannot be computed, the measurement still runs.
        NO_RECORDER_DEFINED = 0x01000910,
        INCOMPATIBLE_RECORDER = 0x01000911,
        MU_RECORDER_OUTPUT_TYPE_NOT_SET = 0x01000912,
        INVALID_AMBTEMP_RANGE = 0x01000913,
        SETPOINT_DISABLED = 0x01000914,
        MURecorderSpeedMissing = 0x01000915,
        MURecorderTorqueMissing = 0x01000916,
        MUSensorSpeedHasNoMU = 0x01000917,
        MUSensorSpeedMissing = 0x01000918,
        MUSensorTorqueHasNoMU = 0x01000919,
        MUSensorTorqueMissing = 0x0100091A,
        MUSettingLoadPerformance = 0x0100091B,
        MUSettingMeasuringTime = 0x0100091C,
        MUSettingRangeOutOfBounds = 0x0100091D,
        MUSettingRangeSetup = 0x0100091E,
        MUSettingRangeToLarge = 0x0100091F,
        RTFDBMUCTCalibrationTime = 0x01000920,
        RTFDBMUSensorDisabled = 0x01000921,
        RTFDBMUSensorFailure = 0x01000922,
        RTFDBMUSensorLeastOneCTDefined = 0x01000923,
        RTFDBMUSensorRecorder = 0x01000924,
        RTFDBMUVoltageSenorNotAvailable = 0x01000925,
        RTFDBMUVoltageSensorDisabled = 0x01000926,
        RTFDBMUVoltageSensorFailure = 0x01000927,
        Warning_UnsupportedRecorder = 0x01000928,
        Warning_UnsupportedSensor = 0x01000929,
        Warning_UnsupportedSpeedSensor = 0x0100092A,
        Warning_InvalidIrregularStress = 0x0100092B,
    }
}
