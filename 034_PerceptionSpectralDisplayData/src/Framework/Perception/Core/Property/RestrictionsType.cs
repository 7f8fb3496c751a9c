namespace Perception.Core.Property
{
    public enum RestrictionsType
    {
        None,
        ReadOnly,
        Read_Only = ReadOnly
    }
}
