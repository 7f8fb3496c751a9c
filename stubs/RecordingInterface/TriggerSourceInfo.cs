// Stand-in for the engine's COM type library RecordingInterface: TriggerSourceInfo, what caused a
// sweep's trigger.
namespace RecordingInterface
{
    public enum TriggerSourceInfo
    {
        RecordingBegin = 0,
        tsImpactMode = 1,
    }
}
