namespace Perception.Interfaces
{
    /// <summary>Objects that outside programs reach through the program (automation).</summary>
    public interface IPerceptionObjectManager
    {
        IRestrictionsManager RestrictionsObjectManager { get; }
    }
}
