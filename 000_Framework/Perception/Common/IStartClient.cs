namespace Perception.Common
{
    /// <summary>Asked by the start manager whether the program may start.</summary>
    public interface IStartClient
    {
        bool CanStart();
    }
}
