// Stand-in for the engine's driver type library enum PlazaPulseDetectorMode (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaPulseDetectorMode
    {
        PlazaPulseDetectorMode_Off
    }
}
