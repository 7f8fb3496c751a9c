// Stand-in for the engine's COM type library PerceptionCommon: VisualState, the states a sensor or group shows
// in the sensor tree, tested against its SensorStatus.
namespace PerceptionCommon
{
    public static class VisualState
    {
        public static readonly SensorStatus AddedToFromSchedule = SensorStatus.AddedToFromSchedule;
        public static readonly SensorStatus ProtectedInUse = SensorStatus.ProtectedInUse;
    }
}
