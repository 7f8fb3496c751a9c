/*
 * Copies the active recording's file, whole, to the given file name, replacing any file already
 * there.
 */
using System.IO;
using Perception.Common;
using Perception.Controls;
using RecordingInterface;

namespace Perception
{
    /// <summary>Saves a copy of the active recording under a new name.</summary>
    public class CopyRecording
    {
        public CopyRecording(string fileName, SaveCopyAsAdvanced settings)
        {
            FileName = fileName;
            Settings = settings;
        }

        public string FileName { get; private set; }
        public SaveCopyAsAdvanced Settings { get; private set; }

        public void Save()
        {
            IRecording active = RecordingHelper.GetActiveRecording();
            // The caller has to handle this exception when no recording is active or its file is
            // missing from disk.
            if (active == null || !File.Exists(active.Filename))
                throw new FileNotFoundException("No active recording to copy.");
            // Passing true replaces an existing target instead of throwing.
            File.Copy(active.Filename, FileName, true);
        }
    }
}
