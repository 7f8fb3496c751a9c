namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// The quality text a device reports for its PTP time source.
    /// </summary>
    internal class WPtpTimeSourceQuality : IPtpTimeSourceQuality
    {
        public WPtpTimeSourceQuality(string quality)
        {
            Quality = quality;
        }

        public string Quality { get; private set; }
    }
}
