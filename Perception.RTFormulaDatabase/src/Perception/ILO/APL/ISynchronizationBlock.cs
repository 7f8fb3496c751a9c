namespace Perception.ILO.APL
{
    /// <summary>A block that time-aligns the data of its inputs into one set of output values.</summary>
    public interface ISynchronizationBlock
    {
        string Name { get; }
    }
}
