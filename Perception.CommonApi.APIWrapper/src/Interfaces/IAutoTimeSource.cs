namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Marker interface; it adds no members to ITimeSource.
    /// </summary>
    public interface IAutoTimeSource : ITimeSource
    {
    }
}
