using System.IO;
using Perception.ILO.Engine;
using RecordingInterface;

namespace Perception.Common
{
    /// <summary>The active recording and where recordings are stored.</summary>
    public static class RecordingHelper
    {
        /// <summary>The recording open as "Active", or null.</summary>
        public static IRecording GetActiveRecording()
        {
            RmOpenRecording active = RecordingManagerFactory.Create().OpenRecordings.ActiveRecording;
            return active == null ? null : active.RecordingInterface as IRecording;
        }

        /// <summary>The active recording's name without folder and extension; empty without one.</summary>
        public static string GetExportRecordingName()
        {
            IRecording recording = GetActiveRecording();
            return recording == null ? string.Empty : Path.GetFileNameWithoutExtension(recording.Filename);
        }

        public static string GetRecordingStorageLocation()
        {
            return RecordingManagerFactory.Create().RemoteStorageLocation;
        }
    }
}
