// Stand-in for the engine's COM type library PerceptionCommon: the enumeration SensorSettingUsage with the members the program uses.
namespace PerceptionCommon
{
    public enum SensorSettingUsage
    {

    }
}
