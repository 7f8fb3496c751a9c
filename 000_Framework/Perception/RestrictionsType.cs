namespace Perception
{
    /// <summary>What the user may change on a sheet component.</summary>
    public enum RestrictionsType
    {
        None = 0,
        ReadOnly = 1,
        Read_Only = ReadOnly,
    }
}
