namespace Perception.UserKeys
{
    /// <summary>A user key: a named button that runs a script. (Interim piece of part 036 for the main program.)</summary>
    public interface IUserKey
    {
        string Name { get; }
    }
}
