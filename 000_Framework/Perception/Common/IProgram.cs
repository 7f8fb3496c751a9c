namespace Perception.Common
{
    /// <summary>The running program as the libraries see it.</summary>
    public interface IProgram
    {
    }
}
