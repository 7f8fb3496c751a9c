// Stand-in for the engine's COM type library PerceptionCommon: the enumeration SensorLocationType with the members the program uses.
namespace PerceptionCommon
{
    public enum SensorLocationType
    {
        Local = 0,
        RemoteService = 1,
    }
}
