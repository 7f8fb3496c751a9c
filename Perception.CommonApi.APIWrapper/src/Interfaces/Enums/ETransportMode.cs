namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// The transport for PTP messages, as set through IPtpTimeSource.TransportMode.
    /// </summary>
    public enum ETransportMode
    {
        PERC_TRANSPORT_IPV4_MULTICAST,
        PERC_TRANSPORT_ETHERNET
    }
}
