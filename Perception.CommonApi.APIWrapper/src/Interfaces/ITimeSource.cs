namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Empty base; callers tell PTP from auto time sources by type.
    /// </summary>
    public interface ITimeSource
    {
    }
}
