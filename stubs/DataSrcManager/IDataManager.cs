// Stand-in for the engine's COM type library DataSrcManager: IDataManager, the data-source pool as the
// program holds it.
namespace DataSrcManager
{
    public interface IDataManager
    {
        PoolEntries PoolEntries { get; }
        void MakeValidName(ref string name, DataManagerValidateName validate);
    }
}
