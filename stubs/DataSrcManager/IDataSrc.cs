// Stand-in for the engine's DataSrcManager.IDataSrc (COM type library DataSrcManager): one named data source.
namespace DataSrcManager
{
    public interface IDataSrc
    {
        string Name { get; }
        DataSourceDataType DataType { get; }
    }
}
