namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// INVALID comes first, so a default value reads as invalid.
    /// </summary>
    public enum EChannelConnectedValueType
    {
        PERC_CHANNEL_CONNECTED_INVALID,
        PERC_CHANNEL_CONNECTED,
        PERC_CHANNEL_NOT_CONNECTED
    }
}
