namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// INVALID is first, so default(EChannelOverflowValueType) means invalid, not "no overflow".
    /// </summary>
    public enum EChannelOverflowValueType
    {
        PERC_CHANNEL_OVERFLOW_INVALID,
        PERC_CHANNEL_NO_OVERFLOW,
        PERC_CHANNEL_OVERFLOW
    }
}
