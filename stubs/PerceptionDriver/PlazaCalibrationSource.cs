// Stand-in for the engine's driver type library enum PlazaCalibrationSource (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaCalibrationSource
    {
        PlazaCalibrationSource_Internal
    }
}
