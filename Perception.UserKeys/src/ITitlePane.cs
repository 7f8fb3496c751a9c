namespace Perception.UserKeys
{
    /// <summary>A title row between the keys of a key container.</summary>
    public interface ITitlePane : ITextProperties
    {
    }
}
