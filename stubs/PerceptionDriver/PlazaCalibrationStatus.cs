// Stand-in for the engine's driver type library enum PlazaCalibrationStatus (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaCalibrationStatus
    {
        PlazaCalibrationStatus_No_Dark_Cal_Available
    }
}
