// Stand-in for the engine's driver type library enum PlazaScMode (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaScMode
    {
        PlazaScMode_Config
    }
}
