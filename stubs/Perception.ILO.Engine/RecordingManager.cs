// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): RecordingManager,
// the engine's recording manager: the storage location, archive folders, open recordings, copy jobs
// and file loaders of the process.
using System;
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine
{
    public interface RecordingManager : IRecordingManager, IDisposable
    {
        new RmOpenRecordings OpenRecordings { get; }
        new RmArchiveFolder CurrentFolder { get; }
        RmArchiveFolders ArchiveFolders { get; }
        RmCopyJobs CopyJobs { get; }
        RmFileLoaders FileLoaders { get; }
        RMRecordingOptionFlags CreateRecordingOptions { get; set; }
        int ContinuousRollover { get; set; }
        string RemoteStorageLocation { get; set; }
        /// <summary>The user part of the next recordings' names, and the sequence number the next one gets.</summary>
        string RecordingUserName { get; }
        int StartSequenceNumber { get; }
        void SetUserNameAndNumber(string userName, int startNumber);
        string GetSplitRecordingBaseName(string fileName);

        new event RmRecordingEventHandler RecordingClosed;
        event RmRecordingStartedHandler RecordingStarted;
        event RmLocationChangedHandler RemoteStorageLocationChanged;
    }
}
