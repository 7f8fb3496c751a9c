using System.IO;
using Perception.Core.FileSystem;

namespace Perception.ManagedExport.ExportFramework
{
    /// <summary>Builds output file names from a folder and a file pattern with placeholders.</summary>
    public class FileNameBuilder
    {
        public string FormattedFolder { get; set; }
        public string FormattedFile { get; set; }
        public FileNameBuildInfoFromRecording BuilderInfo { get; set; }

        /// <summary>The template's folder and file, placeholders filled from the recording and the storage location.</summary>
        public string Build(FileNameBuilder template, FileNameBuildInfoFromRecording info, string storageLocation)
        {
            FileNameBuilder source = template ?? this;
            string recordingName = info == null ? string.Empty : info.RecordingName;
            string folder = (source.FormattedFolder ?? string.Empty).Replace(PlaceHolders.RECORDING_STORAGE_LOCATION, storageLocation ?? string.Empty);
            string file = (string.IsNullOrEmpty(source.FormattedFile) ? recordingName : source.FormattedFile).Replace(PlaceHolders.RECORDING_NAME, recordingName);
            return Path.Combine(folder, file);
        }
    }
}
