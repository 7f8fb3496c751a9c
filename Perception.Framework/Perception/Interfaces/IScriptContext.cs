using System.Windows.Forms;

namespace Perception.Interfaces
{
    /// <summary>What a running script hands its actions: the window to show dialogs on, and the way to tell the user of a problem.</summary>
    public interface IScriptContext
    {
        IWin32Window OwnerWindow { get; }
        ScriptActionResult NotifyUser(IScriptAction action, string message, ScriptActionResult actionResult);
        IScriptAction GetClone(IScriptAction action);
        IScriptAction GetOriginal(IScriptAction action);
    }
}
