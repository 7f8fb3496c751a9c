// Stand-in for the engine's COM type library PerceptionCommon: the enumeration SensorCapsRestrictionType with the members the program uses.
namespace PerceptionCommon
{
    public enum SensorCapsRestrictionType
    {
        BaseScalingMaximum = 1,
        BaseScalingMinimum = 2,
        BaseScalingRange = 3,
        PreScalingRange = 4,
    }
}
