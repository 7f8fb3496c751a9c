using PerceptionCommon;

namespace Perception.Interfaces
{
    /// <summary>A topic of remote commands and requests, with sub-items.</summary>
    public interface IRPC_GenericCallbackHandler
    {
        string Topic { get; }
        RPC_CallbackResult ExecuteCommand(string item, string command);
        RPC_CallbackResult ExecuteRequest(string item, string request, out string result);
        IRPC_GenericCallbackHandler GetItem(string item);
    }
}
