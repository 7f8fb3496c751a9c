namespace Perception
{
    /// <summary>A sheet the user may close for good.</summary>
    public interface IRemovableSheet : ISheet
    {
    }
}
