using Perception.Interfaces;

namespace Perception.MU.Interfaces
{
    /// <summary>The measurement-uncertainty problems a recorder or sensor check reports, under the names the MU pages use.</summary>
    public static class ErrorStates
    {
        public const ProblemType MURECODEERNOTSET = ProblemType.NO_RECORDER_DEFINED;
        public const ProblemType MURECORDERNOTSUPPORTED = ProblemType.INCOMPATIBLE_RECORDER;
        public const ProblemType SENSORNOTSET = ProblemType.RTFDBMUSensorDisabled;
        public const ProblemType NOTSUPPORTED = ProblemType.RTFDBMUSensorFailure;
        public const ProblemType VOLTAGESENSORNOTSET = ProblemType.RTFDBMUVoltageSensorDisabled;
        public const ProblemType VOLTAGESENSORNOTSUPPORTED = ProblemType.RTFDBMUVoltageSensorFailure;
    }
}
