// Stand-in for the engine's recording manager (COM type library Perception.ILO.Engine): the storage location,
// archive folders, open recordings, copy jobs and file loaders of this process. One instance per process.
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Perception.ILO.Engine
{
    public class RecordingManager : IDisposable
    {
        private string _remoteStorageLocation = Path.Combine(Path.GetTempPath(), "Instrument Recordings");

        internal RecordingManager()
        {
            CurrentFolder = ArchiveFolders.Add("Local", _remoteStorageLocation, RmArchiveFolderType.ftLocal);
        }

        public RmOpenRecordings OpenRecordings { get; } = new RmOpenRecordings();
        public RmArchiveFolders ArchiveFolders { get; } = new RmArchiveFolders();
        public RmArchiveFolder CurrentFolder { get; private set; }
        public RmCopyJobs CopyJobs { get; } = new RmCopyJobs();
        public RmFileLoaders FileLoaders { get; } = new RmFileLoaders();
        public RMRecordingOptionFlags CreateRecordingOptions { get; set; }
        public bool ContinuousRollover { get; set; }

        public event RmRecordingEventHandler RecordingClosed;
        public event RmRecordingStartedHandler RecordingStarted;
        public event RmLocationChangedHandler RemoteStorageLocationChanged;

        public string RemoteStorageLocation
        {
            get { return _remoteStorageLocation; }
            set
            {
                if (string.Equals(_remoteStorageLocation, value, StringComparison.OrdinalIgnoreCase))
                    return;
                string old = _remoteStorageLocation;
                _remoteStorageLocation = value;
                CurrentFolder.Path = value;
                RemoteStorageLocationChanged?.Invoke(this, old, value);
            }
        }

        /// <summary>The name of a split recording without its part number ("Name_0003" gives "Name").</summary>
        public string GetSplitRecordingBaseName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return fileName;
            Match match = Regex.Match(fileName, @"^(.*)_\d+$");
            return match.Success ? match.Groups[1].Value : fileName;
        }

        internal void FireRecordingStarted(object recording, object root, object system)
        {
            RecordingStarted?.Invoke(this, recording, root, system);
        }

        internal void FireRecordingClosed(string name, string referenceName)
        {
            RecordingClosed?.Invoke(this, name, referenceName);
        }

        public void Dispose()
        {
        }
    }

    public static class RecordingManagerFactory
    {
        private static RecordingManager s_instance;

        public static RecordingManager Create()
        {
            if (s_instance == null)
                s_instance = new RecordingManager();
            return s_instance;
        }
    }
}
