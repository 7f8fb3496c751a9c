// Stand-in for the engine's COM type library PerceptionCommon: the commands a remote-procedure client has the
// program's callback handlers perform.
namespace PerceptionCommon
{
    public enum RPC_CallBackCommand
    {
        StartSyncRTFDB = 0,
        StopSyncRTFDB = 1,
    }
}
