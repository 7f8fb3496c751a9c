using System;
using System.IO;
using RecordingInterface;

namespace Perception.ManagedExport.ExportFramework
{
    /// <summary>What a file name pattern is filled with: the recording's name and time.</summary>
    public class FileNameBuildInfoFromRecording
    {
        public FileNameBuildInfoFromRecording(IRecording recording)
        {
            RecordingName = recording == null ? string.Empty : Path.GetFileNameWithoutExtension(recording.Filename);
            Time = DateTime.Now;
        }

        public string RecordingName { get; private set; }
        public DateTime Time { get; private set; }
    }
}
