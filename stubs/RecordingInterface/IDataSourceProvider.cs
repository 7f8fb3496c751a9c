// Stand-in for the engine's COM type library RecordingInterface: IDataSourceProvider, an item that publishes data
// sources, with their names in the data pool.
namespace RecordingInterface
{
    public interface IDataSourceProvider
    {
        System.Array DataSourceNames { get; }
    }
}
