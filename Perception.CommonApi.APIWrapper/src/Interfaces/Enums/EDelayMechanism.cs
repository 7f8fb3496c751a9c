namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// PTP path delay measurement, end-to-end or peer-to-peer, as IEEE 1588 defines.
    /// </summary>
    public enum EDelayMechanism
    {
        PERC_DELAY_MECHANISM_END_TO_END,
        PERC_DELAY_MECHANISM_PEER_TO_PEER
    }
}
