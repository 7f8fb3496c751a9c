// Stand-in for the engine's PerceptionCommon.RPC_CallbackResult (COM type library PerceptionCommon): the result
// a remote-procedure callback hands back.
namespace PerceptionCommon
{
    public enum RPC_CallbackResult
    {
        Succeeded = 0,
        /// <summary>The name the item handlers use for Succeeded.</summary>
        Success = Succeeded,
        Failed = 1,
        NotSupported = 2,
        InvalidArgument = 3,
    }
}
