namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public interface IPtpTimeSource : ITimeSource
    {
        /// <summary>
        /// Both PTP settings are read-write; they default to END_TO_END and IPV4_MULTICAST.
        /// </summary>
        Enums.EDelayMechanism DelayMechanism { get; set; }
        Enums.ETransportMode TransportMode { get; set; }
    }
}
