namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Marker interface that adds no members to IFilter.
    /// </summary>
    public interface ILinearPhaseFilter : IFilter
    {
    }
}
