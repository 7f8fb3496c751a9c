using RecordingInterface;

namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// Base of the recording file loader plug-ins found in the FileLoaders folder. A loader rates a
    /// file (0 = not its own) and builds the recording of a file it claims.
    /// </summary>
    public abstract class DataRecordingLoader : IRecordingLoader
    {
        public abstract int CanLoadRecording(string Name);

        public abstract string Description { get; }

        public abstract string Extension { get; }

        public abstract IRecording LoadRecording(string Name);
    }
}
