// Stand-in for the engine's driver type library enum PlazaChPowerStatus (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaChPowerStatus
    {
        PlazaChPowerStatus_Off
    }
}
