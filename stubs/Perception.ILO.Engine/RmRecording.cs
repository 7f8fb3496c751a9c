// Stand-in for the engine's recording entry (COM type library Perception.ILO.Engine): a recording file in an
// archive folder.
using System;
using System.IO;

namespace Perception.ILO.Engine
{
    public class RmRecording : RecordingInterface.IRecording
    {
        private readonly RmArchiveFolder _folder;

        public RmRecording(string fullPath, RmArchiveFolder folder)
        {
            FullPath = fullPath;
            _folder = folder;
        }

        public string Name { get { return Path.GetFileName(FullPath); } }
        public string Filename { get { return FullPath; } }
        public string FullPath { get; private set; }

        public DateTime GetUTCTime()
        {
            return File.Exists(FullPath) ? File.GetLastWriteTimeUtc(FullPath) : DateTime.MinValue;
        }

        public RmArchiveFolder GetArchiveFolder()
        {
            return _folder;
        }

        string RecordingInterface.IRecording.GetArchiveFolder()
        {
            return _folder == null ? null : _folder.Path;
        }

        public void Delete()
        {
            if (File.Exists(FullPath))
                File.Delete(FullPath);
        }
    }
}
