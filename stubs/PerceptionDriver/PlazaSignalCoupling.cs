// Stand-in for the engine's driver type library enum PlazaSignalCoupling (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaSignalCoupling
    {
        PlazaSignalCoupling_Ground_Referenced
    }
}
