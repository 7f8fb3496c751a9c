// Stand-in for the engine's DataSrcManager.DataSourceDataType (COM type library DataSrcManager).
namespace DataSrcManager
{
    public enum DataSourceDataType
    {
        Undefined = 0,
        INTEGER = 1,
        FLOATING = 2,
        STRING = 3,
    }
}
