// Stand-in for the engine's COM type library PerceptionCommon: the commands a remote client can give.
namespace PerceptionCommon
{
    public enum RPC_CallBackCommand
    {
        StartSyncRTFDB = 100,
        StopSyncRTFDB = 101,
    }
}
