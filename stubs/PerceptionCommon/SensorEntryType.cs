// Stand-in for the engine's COM type library PerceptionCommon: what a capability value list describes.
namespace PerceptionCommon
{
    public enum SensorEntryType
    {
        MAXIMUM = 1,
        RANGE = 2,
    }
}
