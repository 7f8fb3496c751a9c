using System.Collections.Generic;
using PerceptionCommon;

namespace Perception.RPC_Callback
{
    /// <summary>A part of the program that answers remote-control callbacks for some items and commands.</summary>
    public interface IRPC_CallbackHandler
    {
        IEnumerable<RPC_CallBackItem> SupportedItems { get; }
        IEnumerable<RPC_CallBackCommand> SupportedCommands { get; }
        RPC_CallbackResult GetItem(RPC_CallBackItem item, ref object value);
        RPC_CallbackResult SetItem(RPC_CallBackItem item, object value);
        RPC_CallbackResult PerformCommand(RPC_CallBackCommand item, ref object value);
    }
}
