// Stand-in for the engine's driver type library enum PlazaAlarmMode (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaAlarmMode
    {
        PlazaAlarmMode_Off
    }
}
