// Stand-in for the engine's driver type library enum PlazaFilterType (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaFilterType
    {
        PlazaFilterType_Bessel_2_Pole
    }
}
