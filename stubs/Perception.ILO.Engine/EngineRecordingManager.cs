// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the recording
// manager. It holds the recordings opened through it (file name -> reference name) and raises the
// opened/closed events for them; the current folder is the working folder unless set.
using System;
using System.Collections.Generic;
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine
{
    public class EngineRecordingManager : RecordingManager, IRecordingFolder
    {
        private readonly Dictionary<string, string> _openRecordings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private string _currentFolderPath;

        public event RecordingEventHandler RecordingOpenend;
        public event RecordingEventHandler RecordingClosed;

        public IReadOnlyDictionary<string, string> OpenRecordings
        {
            get { lock (_openRecordings) { return new Dictionary<string, string>(_openRecordings); } }
        }

        public IRecordingFolder CurrentFolder { get { return this; } }

        /// <summary>The folder new recordings go to.</summary>
        public string CurrentFolderPath
        {
            get { return _currentFolderPath ?? Environment.CurrentDirectory; }
            set { _currentFolderPath = value; }
        }

        string IRecordingFolder.Path { get { return CurrentFolderPath; } }

        public void OpenRecording(string fileName, string referenceName)
        {
            lock (_openRecordings)
                _openRecordings[fileName] = referenceName;
            RecordingOpenend?.Invoke(fileName, referenceName);
        }

        public void CloseRecording(string fileName, string referenceName)
        {
            lock (_openRecordings)
            {
                if (!_openRecordings.Remove(fileName))
                    return;
            }
            RecordingClosed?.Invoke(fileName, referenceName);
        }
    }
}
