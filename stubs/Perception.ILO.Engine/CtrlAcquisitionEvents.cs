// Stand-in for the event delegates of the engine's acquisition objects (COM type library Perception.ILO.Engine).
namespace Perception.ILO.Engine
{
    public delegate void CtrlAcquisitionStateChangedHandler(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle);
    public delegate void CtrlStorageActiveChangedHandler(object sender, bool newVal);
    public delegate void CtrlTriggerStateChangedHandler(object sender, int Idle, int Blocked, int WasBlocked, int WaitingForTrigger, int Triggered, int WaitingForArm, int Armed, int TriggerCount, bool AllTriggerCountsEqual);
    public delegate void RmRecordingEventHandler(object sender, string Name, string ReferenceName);
    public delegate void RmRecordingStartedHandler(object sender, object Recording, object RootStorage, object SystemStorage);
    public delegate void RmLocationChangedHandler(object sender, string OldLocation, string NewLocation);
    public delegate void RmRecordingAddedHandler(object sender, RmRecording recording);
    public delegate void RmCopyJobHandler(object sender, RmCopyJob copyJob);
}
