namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Read-only; connectors cannot be added or removed through it.
    /// </summary>
    public interface IConnectors
    {
        IConnector this[int index] { get; }
        int Count { get; }
    }
}
