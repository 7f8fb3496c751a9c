// Stand-in for the engine's DataSrcManager.PoolEntry (COM type library DataSrcManager): a data source registered
// in the pool under its full name.
namespace DataSrcManager
{
    public class PoolEntry
    {
        public PoolEntry(string name, IDataSrc dataSource)
        {
            Name = name;
            DataSource = dataSource;
        }

        public string Name { get; private set; }
        public IDataSrc DataSource { get; private set; }
    }
}
