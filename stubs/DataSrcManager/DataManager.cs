// Stand-in for the engine's COM type library DataSrcManager: DataManager, the engine's data
// manager with its pool of named entries. `new DataManager()` creates a DataManagerClass, as with the COM library.
namespace DataSrcManager
{
    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("6C1A4F1E-3B52-4B8E-9E3A-2F0D8C7B5A10"), System.Runtime.InteropServices.CoClass(typeof(DataManagerClass))]
    public interface DataManager : IDataManager
    {
        PoolEntries PoolEntries { get; }
        void MakeValidName(ref string name, DataManagerValidateName validate);
    }
}
