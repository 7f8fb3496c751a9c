// Stand-in for the engine's archive folders (COM type library Perception.ILO.Engine): folders where recordings
// are kept, local or on a mainframe. A folder reports recordings added to it by AddRecording.
using System.Collections;
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public enum RmArchiveFolderType
    {
        ftLocal = 0,
        ftMainFrame = 1,
        ftNetwork = 2,
    }

    public class RmArchiveFolder : Interfaces.IRecordingFolder
    {
        public RmArchiveFolder(string name, string path, RmArchiveFolderType folderType)
        {
            Name = name;
            Path = path;
            FolderType = folderType;
        }

        public string Name { get; private set; }
        public string Path { get; set; }
        public RmArchiveFolderType FolderType { get; private set; }

        public event RmRecordingAddedHandler RecordingAdded;

        public RmRecording AddRecording(string fileName)
        {
            var recording = new RmRecording(System.IO.Path.Combine(Path, fileName), this);
            RecordingAdded?.Invoke(this, recording);
            return recording;
        }
    }

    public class RmArchiveFolders : IEnumerable
    {
        private readonly List<RmArchiveFolder> _folders = new List<RmArchiveFolder>();

        public int Count { get { return _folders.Count; } }

        public RmArchiveFolder Add(string name, string path, RmArchiveFolderType folderType)
        {
            var folder = new RmArchiveFolder(name, path, folderType);
            _folders.Add(folder);
            return folder;
        }

        public IEnumerator GetEnumerator()
        {
            return _folders.GetEnumerator();
        }
    }
}
