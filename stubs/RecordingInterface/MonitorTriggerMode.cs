// Stand-in for the engine's COM type library RecordingInterface: MonitorTriggerMode, how a live
// monitor subscription is triggered.
namespace RecordingInterface
{
    public enum MonitorTriggerMode
    {
        Auto,
        TRIGGER_NONE
    }
}
