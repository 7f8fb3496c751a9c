namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// The default value is SYNCHRONOUS, the first member.
    /// </summary>
    public enum ESynchronMode
    {
        PERC_SYNCHRONOUS,
        PERC_ASYNCHRONOUS
    }
}
