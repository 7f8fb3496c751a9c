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

        public string Title { get { return Path.GetFileNameWithoutExtension(FullPath); } }
        public string Comment { get; set; }

        /// <summary>The recording's time: the file's last write time (UTC).</summary>
        public DateTime GetUTCTime()
        {
            return File.Exists(FullPath) ? File.GetLastWriteTimeUtc(FullPath) : DateTime.MinValue;
        }

        public void GetUTCTime(out int Year, out int YearDay, out double TimeOfDay)
        {
            DateTime time = GetUTCTime();
            Year = time.Year;
            YearDay = time.DayOfYear;
            TimeOfDay = time.TimeOfDay.TotalSeconds;
        }

        public RmArchiveFolder GetArchiveFolder()
        {
            return _folder;
        }

        public void Delete()
        {
            if (File.Exists(FullPath))
                File.Delete(FullPath);
        }
    }
}
