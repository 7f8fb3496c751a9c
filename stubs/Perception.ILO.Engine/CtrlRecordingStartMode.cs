// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlRecordingStartMode with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlRecordingStartMode
    {
        RecModeStartupDoSyncMeasurement = 1,
    }
}
