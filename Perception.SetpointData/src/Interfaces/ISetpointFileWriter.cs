namespace Perception.SetpointData.Interfaces
{
    /// <summary>
    /// Writes the setpoints it is given to a file; FileName is that file, null or empty until the
    /// first file is opened.
    /// </summary>
    public interface ISetpointFileWriter : ISetpointProcessor, System.IDisposable
    {
        string FileName { get; }
    }
}
