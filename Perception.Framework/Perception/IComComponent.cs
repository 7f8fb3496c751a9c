namespace Perception
{
    /// <summary>A display whose engine component is reached through COM.</summary>
    public interface IComComponent
    {
        object ComInterface { get; }
    }
}
