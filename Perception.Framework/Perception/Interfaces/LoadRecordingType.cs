namespace Perception.Interfaces
{
    /// <summary>How a recording is opened: under its file name, or as a reference.</summary>
    public enum LoadRecordingType
    {
        UsingFilename = 0,
        AsReference = 1,
    }
}
