namespace Perception
{
    /// <summary>The user rights a control is restricted to. The parts spell the read-only right several ways.</summary>
    public enum RestrictionsType
    {
        None = 0,
        RightsReadWrite = None,
        ReadOnly = 1,
        Read_Only = ReadOnly,
        RightsReadOnly = ReadOnly,
        RESTRICT_READWRITE = ReadOnly,
        Restricted_User = ReadOnly,
        Enabled = None,
        ConfigureDopenabled = 2,
        NoRight = 3,
        Basic = 4,
    }
}
