namespace Perception.Interfaces
{
    /// <summary>The names under which a script or a script user is shown to the user.</summary>
    public interface IScriptUserName
    {
        string ItemName { get; }
        string ComponentName { get; }
    }
}
