// Stand-in for the engine's driver type library enum PlazaThermoCoupleType (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaThermoCoupleType
    {
        PlazaThermoCoupleType_Kfenster
    }
}
