// Stand-in for the engine's driver type library enum PlazaResistanceType (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaResistanceType
    {
        PlazaResistanceType_Off
    }
}
