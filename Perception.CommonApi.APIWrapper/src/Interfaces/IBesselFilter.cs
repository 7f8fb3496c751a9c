namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Marker interface; Type, Characteristic and Frequency come from IFilter.
    /// </summary>
    public interface IBesselFilter : IFilter
    {
    }
}
