namespace Perception.Interfaces
{
    /// <summary>Keeps the remote command topics by name.</summary>
    public interface IRPC_GenericCallbackManager
    {
        void RegisterHandler(IRPC_GenericCallbackHandler handler);
        void UnregisterHandler(IRPC_GenericCallbackHandler handler);
        IRPC_GenericCallbackHandler GetHandler(string topic);
    }
}
