namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Marker interface with no members of its own beyond IFilter.
    /// </summary>
    public interface INotSupportedFilter : IFilter
    {
    }
}
