// Stand-in for the engine's COM type library PerceptionCommon: the items a remote client can read or write.
namespace PerceptionCommon
{
    public enum RPC_CallBackItem
    {
        RTFDB_SyncNames = 100,
        RTFDB_SyncValues = 101,
    }
}
