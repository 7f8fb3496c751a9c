// Stand-in for the engine's driver type library enum PlazaExcitationType (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaExcitationType
    {
        PlazaExcitationType_Voltage
    }
}
