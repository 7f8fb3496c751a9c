namespace Perception
{
    /// <summary>A sheet that belongs to an application (e.g. eDrive) rather than to the user.</summary>
    public interface IApplicationSheet : ISheet
    {
    }
}
