namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// The default value is OFF, the first member.
    /// </summary>
    public enum ETedsUsageMode
    {
        PERC_TEDS_USAGE_OFF,
        PERC_TEDS_USAGE_ON
    }
}
