namespace Perception.UserKeys
{
    /// <summary>A user key: a named button that runs a script.</summary>
    public interface IUserKey
    {
        string Name { get; }
    }
}
