namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// The default value is UNSIGNED, the first member.
    /// </summary>
    public enum ERawValueFormat
    {
        PERC_RAW_UNSIGNED,
        PERC_RAW_SIGNED,
        PERC_RAW_FLOAT,
        PERC_RAW_DOUBLE
    }
}
