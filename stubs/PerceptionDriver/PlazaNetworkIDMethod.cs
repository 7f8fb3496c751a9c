// Stand-in for the engine's driver type library enum PlazaNetworkIDMethod (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaNetworkIDMethod
    {
        ePNIDM_Manual,
        ePNIDM_ByUUID,
        ePNIDM_BySerialNumber,
        ePNIDM_AutoIP
    }
}
