/*
 * For UpdateRecordingState, eMeasureInvalid means not measuring and every other state means
 * measuring.
 */
namespace Perception.Driver.Base
{
    public enum Recording_State
    {
        eMeasureInvalid,
        eMeasureArmed,
        eMeasureRunning,
        eMeasurePaused
    }
}
