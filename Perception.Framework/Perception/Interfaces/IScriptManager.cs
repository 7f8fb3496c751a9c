using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.Interfaces
{
    /// <summary>Keeps the scripts and the script actions the program offers, and who uses which script.</summary>
    public interface IScriptManager
    {
        ReadOnlyCollection<IScriptAction> AvailableActions { get; }
        bool ScriptInUse(IScript script, out List<IScriptUserName> users);
    }
}
