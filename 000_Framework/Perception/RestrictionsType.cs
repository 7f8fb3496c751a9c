namespace Perception
{
    /// <summary>What the user may change on a sheet component.</summary>
    public enum RestrictionsType
    {
        None = 0,
    }
}
