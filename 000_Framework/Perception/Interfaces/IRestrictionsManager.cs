namespace Perception.Interfaces
{
    /// <summary>The menu and control restrictions of the definer mode.</summary>
    public interface IRestrictionsManager
    {
        bool IsRestricted(string name);
        RestrictionsPassword RestrictionsPassword { get; }
        bool SaveRestrictionsPassword();
    }
}
