// Stand-in for the engine's COM type library DataSrcManager: the kinds of object the program registers in the
// running-object table.
namespace DataSrcManager
{
    public enum RunningObjectType
    {
        ROT_SENSOR_MANAGER = 1,
    }
}
