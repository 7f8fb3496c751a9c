namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// The default value is NONE, the first member.
    /// </summary>
    public enum ESyncModeType
    {
        PERC_SYNC_MODE_NONE,
        PERC_SYNC_MODE_MASTER,
        PERC_SYNC_MODE_SLAVE
    }
}
