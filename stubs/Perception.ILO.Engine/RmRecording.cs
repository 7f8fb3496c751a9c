// Stand-in for the engine's recording entry (COM type library Perception.ILO.Engine): a recording file in an
// archive folder; as an experiment, it holds a workbench in its NSS storages.
using System;
using System.IO;
using Perception.NSS;

namespace Perception.ILO.Engine
{
    public class RmRecording : RecordingInterface.IRecording, RecordingInterface.IExperiment
    {
        private readonly RmArchiveFolder _folder;
        private INSSStorage _root;
        private INSSStorage _system;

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

        public bool CanSave
        {
            get { return File.Exists(FullPath); }
        }

        /// <summary>The root storage and its "System" storage of the recording's file, read once while it is open.</summary>
        public void GetStorages(out object root, out object system)
        {
            if (_system == null && CanSave)
            {
                new NSSFiles().OpenStorage(FullPath, nssFlags.READ | nssFlags.OPENEXIST, out _root);
                _root?.OpenStorage("System", nssFlags.READ | nssFlags.OPENEXIST, out _system);
            }
            root = _system == null ? null : _root;
            system = _system;
        }

        /// <summary>The recording becomes the file's; its storages are read anew.</summary>
        public void Load(string fileName, bool asActive, bool loadWorkbench, bool silent)
        {
            FullPath = fileName;
            _root = _system = null;
        }
    }
}
