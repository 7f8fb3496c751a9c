namespace Perception.Common
{
    /// <summary>An object that releases what it holds when the program ends.</summary>
    public interface ITearDown
    {
        void TearDown();
    }
}
