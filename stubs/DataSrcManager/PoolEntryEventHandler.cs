// Stand-in for the engine's COM type library DataSrcManager: the events of a pool entry.
namespace DataSrcManager
{
    public delegate void PoolEntryEventHandler();
}
