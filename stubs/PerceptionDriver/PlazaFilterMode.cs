// Stand-in for the engine's driver type library enum PlazaFilterMode (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaFilterMode
    {
        PlazaFilterMode_Low
    }
}
