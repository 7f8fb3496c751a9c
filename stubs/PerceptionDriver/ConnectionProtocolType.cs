// Stand-in for the engine's driver type library enum ConnectionProtocolType (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum ConnectionProtocolType
    {
        ePROTOCOL_UDP
    }
}
