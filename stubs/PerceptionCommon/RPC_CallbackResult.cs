// Stand-in for the engine's COM type library PerceptionCommon: the result of a remote-control callback.
namespace PerceptionCommon
{
    public enum RPC_CallbackResult
    {
        Success = 0,
        Ok = 0,
        Error = 1,
        Failed = 2,
        NotSupported = 3,
        NotImplemented = 4,
        ArgumentError = 5,
    }
}
