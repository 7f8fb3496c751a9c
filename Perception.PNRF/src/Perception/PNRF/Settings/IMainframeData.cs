namespace Perception.PNRF.Settings
{
    /// <summary>
    /// Metadata of a mainframe that took part in a recording.
    /// </summary>
    public interface IMainframeData
    {
        string NetworkName { get; }

        string IPAddress { get; }
    }
}
