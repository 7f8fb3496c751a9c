namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Marker interface with no members beyond those of IFilter.
    /// </summary>
    public interface IButterworthFilter : IFilter
    {
    }
}
