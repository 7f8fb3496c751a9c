namespace Perception.Interfaces
{
    /// <summary>
    /// An object whose time follows a display of the workbench, named by that display's user
    /// name; empty when it is linked to none.
    /// </summary>
    public interface ILinkedDisplayProvider
    {
        string LinkedDisplayName { get; set; }
    }
}
