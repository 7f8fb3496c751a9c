// Stand-in for the engine's driver type library enum PlazaTestSignalMode (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaTestSignalMode
    {
    }
}
