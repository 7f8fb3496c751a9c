// Stand-in for the engine's COM type library DataSrcManager: DataManager, the engine's data
// manager with its pool of named entries.
namespace DataSrcManager
{
    public interface DataManager : IDataManager
    {
        PoolEntries PoolEntries { get; }
        void MakeValidName(ref string name, DataManagerValidateName validate);
    }
}
