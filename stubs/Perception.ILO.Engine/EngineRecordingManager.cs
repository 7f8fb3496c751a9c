// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the recording
// manager. It holds the recordings opened through it (file name -> reference name) and raises the
// opened/closed events for them; the current folder is the working folder unless set. It also keeps
// the storage location, the archive folders, the copy jobs and the registered file loaders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine
{
    public class EngineRecordingManager : RecordingManager
    {
        private readonly RmOpenRecordings _openRecordings;
        private readonly RmArchiveFolder _currentFolder;
        private string _remoteStorageLocation;

        public EngineRecordingManager()
        {
            _openRecordings = new RmOpenRecordings(this);
            _currentFolder = ArchiveFolders.Add("Local", null, RmArchiveFolderType.ftLocal);
        }

        public event RecordingHandler RecordingOpenend;
        private event RecordingHandler ManagedRecordingClosed;
        public event RmRecordingEventHandler RecordingClosed;
        public event RmRecordingStartedHandler RecordingStarted;
        public event RmLocationChangedHandler RemoteStorageLocationChanged;

        event RecordingHandler IRecordingManager.RecordingClosed
        {
            add { ManagedRecordingClosed += value; }
            remove { ManagedRecordingClosed -= value; }
        }

        IReadOnlyDictionary<string, string> IRecordingManager.OpenRecordings
        {
            get { return _openRecordings.ByFileName(); }
        }

        public RmOpenRecordings OpenRecordings { get { return _openRecordings; } }
        public RmArchiveFolder CurrentFolder { get { return _currentFolder; } }
        IRecordingFolder IRecordingManager.CurrentFolder { get { return _currentFolder; } }
        public RmArchiveFolders ArchiveFolders { get; } = new RmArchiveFolders();
        public RmCopyJobs CopyJobs { get; } = new RmCopyJobs();
        public RmFileLoaders FileLoaders { get; } = new RmFileLoaders();
        public RMRecordingOptionFlags CreateRecordingOptions { get; set; }
        public int ContinuousRollover { get; set; }

        /// <summary>The folder new recordings go to.</summary>
        public string CurrentFolderPath
        {
            get { return _currentFolder.Path; }
            set { _currentFolder.Path = value; }
        }

        public string RemoteStorageLocation
        {
            get { return _remoteStorageLocation ?? CurrentFolderPath; }
            set
            {
                string old = RemoteStorageLocation;
                if (string.Equals(old, value, StringComparison.OrdinalIgnoreCase))
                    return;
                _remoteStorageLocation = value;
                RemoteStorageLocationChanged?.Invoke(this, old, value);
            }
        }

        public string RecordingUserName { get; private set; } = string.Empty;
        public int StartSequenceNumber { get; private set; } = 1;

        public void SetUserNameAndNumber(string userName, int startNumber)
        {
            RecordingUserName = userName ?? string.Empty;
            StartSequenceNumber = startNumber;
        }

        public void OpenRecording(string fileName, string referenceName)
        {
            _openRecordings.OpenRecording(fileName, referenceName);
        }

        public void CloseRecording(string fileName, string referenceName)
        {
            _openRecordings.CloseRecording(fileName, referenceName);
        }

        internal void OnOpened(string fileName, string referenceName)
        {
            RecordingOpenend?.Invoke(fileName, referenceName);
        }

        internal void OnClosed(string fileName, string referenceName)
        {
            ManagedRecordingClosed?.Invoke(fileName, referenceName);
            RecordingClosed?.Invoke(this, fileName, referenceName);
        }

        /// <summary>Tells that a recording has started, with its storages.</summary>
        public void StartRecording(object recording, object rootStorage, object systemStorage)
        {
            RecordingStarted?.Invoke(this, recording, rootStorage, systemStorage);
        }

        /// <summary>The name of a split recording without its part number ("Name_0003" gives "Name").</summary>
        public string GetSplitRecordingBaseName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return fileName;
            Match match = Regex.Match(fileName, @"^(.*)_\d+$");
            return match.Success ? match.Groups[1].Value : fileName;
        }

        public void Dispose()
        {
        }
    }
}
