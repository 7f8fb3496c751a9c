// Stand-in for the engine's driver type library enum PlazaTimerMode (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaTimerMode
    {
        PlazaTimerMode_Off
    }
}
