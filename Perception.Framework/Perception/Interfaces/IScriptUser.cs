namespace Perception.Interfaces
{
    /// <summary>Something (a key, a component) that runs scripts and is asked whether it uses one.</summary>
    public interface IScriptUser : IScriptUserName
    {
        bool UsesScript(IScript script);
    }
}
