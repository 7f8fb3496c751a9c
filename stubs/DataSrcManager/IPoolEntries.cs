// Stand-in for the engine's COM type library DataSrcManager: IPoolEntries, the entries of the data pool as an interface.
namespace DataSrcManager
{
    public interface IPoolEntries
    {
        IPoolEntry this[string name] { get; }
    }
}
