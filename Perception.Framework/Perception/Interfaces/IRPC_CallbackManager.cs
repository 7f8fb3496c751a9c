namespace Perception.Interfaces
{
    /// <summary>The program's remote callback manager, as handed to the formula manager.</summary>
    public interface IRPC_CallbackManager : IRPC_GenericCallbackManager
    {
        void RegisterHandler(IRPC_CallbackHandler handler);
        void UnregisterHandler(IRPC_CallbackHandler handler);
    }
}
