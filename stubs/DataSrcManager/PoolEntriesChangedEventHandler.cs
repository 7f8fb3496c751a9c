// Stand-in for the engine's COM type library DataSrcManager: the event of the pool's entry list, with the
// names (an array of strings) of the entries added or removed.
namespace DataSrcManager
{
    public delegate void PoolEntriesChangedEventHandler(object Names);
}
