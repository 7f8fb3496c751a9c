// Stand-in for the engine's COM type library PerceptionCommon: the items a remote-procedure client reads or writes
// through the program's callback handlers.
namespace PerceptionCommon
{
    public enum RPC_CallBackItem
    {
        RTFDB_SyncNames = 0,
        RTFDB_SyncValues = 1,
    }
}
