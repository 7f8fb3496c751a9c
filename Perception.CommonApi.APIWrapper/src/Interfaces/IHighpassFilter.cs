namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Marker interface; it still carries the lowpass Characteristic from IFilter.
    /// </summary>
    public interface IHighpassFilter : IFilter
    {
    }
}
