// Stand-in for the engine's driver type library enum PlazaInputCoupling (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaInputCoupling
    {
        PlazaInputCoupling_DC
    }
}
