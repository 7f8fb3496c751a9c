using System.Collections.Generic;
using PerceptionCommon;

namespace Perception.Interfaces
{
    /// <summary>Serves the remote items and commands it names to the program's remote callback manager.</summary>
    public interface IRPC_CallbackHandler
    {
        IEnumerable<RPC_CallBackItem> SupportedItems { get; }
        IEnumerable<RPC_CallBackCommand> SupportedCommands { get; }
        RPC_CallbackResult GetItem(RPC_CallBackItem item, ref object value);
        RPC_CallbackResult SetItem(RPC_CallBackItem item, object value);
        RPC_CallbackResult PerformCommand(RPC_CallBackCommand item, ref object value);
    }
}
