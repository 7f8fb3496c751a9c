namespace Perception.Interfaces
{
    /// <summary>One step of a script (macro).</summary>
    public interface IScriptAction
    {
        ScriptActionResult RunAction(IScriptContext context);
    }
}
