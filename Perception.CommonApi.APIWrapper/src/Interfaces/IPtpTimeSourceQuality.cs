namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public interface IPtpTimeSourceQuality
    {
        /// <summary>
        /// Quality as text, returned together with the offset by getPtpTimeSourceQuality.
        /// </summary>
        string Quality { get; }
    }
}
