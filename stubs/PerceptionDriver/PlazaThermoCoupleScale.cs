// Stand-in for the engine's driver type library enum PlazaThermoCoupleScale (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaThermoCoupleScale
    {
        PlazaThermoCoupleScale_Celcius
    }
}
