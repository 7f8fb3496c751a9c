namespace Perception.RPC_Callback
{
    /// <summary>Hands the remote-control callbacks on to the registered handlers.</summary>
    public interface IRPC_CallbackManager
    {
        void RegisterHandler(IRPC_CallbackHandler handler);
        void UnregisterHandler(IRPC_CallbackHandler handler);
    }
}
