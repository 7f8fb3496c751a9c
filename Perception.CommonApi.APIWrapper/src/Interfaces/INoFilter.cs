namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Marker interface; all of its members come from IFilter.
    /// </summary>
    public interface INoFilter : IFilter
    {
    }
}
