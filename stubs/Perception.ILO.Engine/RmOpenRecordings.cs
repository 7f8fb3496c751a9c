// Stand-in for the engine's list of open recordings (COM type library Perception.ILO.Engine): recordings opened by
// path under a reference name ("Active" is the one shown); opening and closing are reported. A file of another
// format is read by the registered file loader that rates it highest.
using System;
using System.Collections.Generic;
using System.IO;
using RecordingInterface;

namespace Perception.ILO.Engine
{
    public class RmOpenRecording
    {
        internal RmOpenRecording(IRecording recording, string referenceName)
        {
            RecordingInterface = recording;
            ReferenceName = referenceName;
        }

        public object RecordingInterface { get; private set; }
        public string ReferenceName { get; private set; }

        public string FullPath
        {
            get { return ((IRecording)RecordingInterface).Filename; }
        }
    }

    public class RmOpenRecordings
    {
        private readonly List<RmOpenRecording> _open = new List<RmOpenRecording>();
        private readonly EngineRecordingManager _manager;

        internal RmOpenRecordings(EngineRecordingManager manager)
        {
            _manager = manager;
        }

        /// <summary>The open recordings, file name -> reference name.</summary>
        internal IReadOnlyDictionary<string, string> ByFileName()
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            lock (_open)
                foreach (RmOpenRecording item in _open)
                    result[((IRecording)item.RecordingInterface).Filename] = item.ReferenceName;
            return result;
        }

        public event RmRecordingEventHandler RecordingOpened;
        public event RmRecordingEventHandler RecordingClosed;

        /// <summary>The recording open under the reference name "Active", or null.</summary>
        public RmOpenRecording ActiveRecording
        {
            get
            {
                lock (_open)
                    return _open.Find(r => r.ReferenceName == "Active");
            }
        }

        public void OpenRecording(string path, string referenceName, out RmOpenRecording opened)
        {
            CloseReference(referenceName);
            IRecording recording = LoadRecording(path);
            opened = new RmOpenRecording(recording, referenceName);
            lock (_open)
                _open.Add(opened);
            _manager.OnOpened(path, referenceName);
            RecordingOpened?.Invoke(this, path, referenceName);
        }

        public IRecording OpenRecording(string path, string referenceName)
        {
            RmOpenRecording opened;
            OpenRecording(path, referenceName, out opened);
            return (IRecording)opened.RecordingInterface;
        }

        /// <summary>
        /// The engine reads its own recordings (*.pnrf); another file goes to the registered loader that rates it
        /// highest. A file no loader takes is opened as the engine's own.
        /// </summary>
        private IRecording LoadRecording(string path)
        {
            IRecordingLoader best = null;
            int bestRating = 0;
            if (!string.Equals(Path.GetExtension(path), ".pnrf", StringComparison.OrdinalIgnoreCase))
            {
                foreach (IRecordingLoader loader in _manager.FileLoaders.Loaders)
                {
                    int rating = loader.CanLoadRecording(path);
                    if (rating > bestRating)
                    {
                        best = loader;
                        bestRating = rating;
                    }
                }
            }
            return best?.LoadRecording(path) ?? new RmRecording(path, null);
        }

        public RmOpenRecording GetItemByPath(string path)
        {
            return _open.Find(r => string.Equals(((IRecording)r.RecordingInterface).Filename, path, StringComparison.OrdinalIgnoreCase));
        }

        public void CloseRecording(string path, string referenceName)
        {
            RmOpenRecording item = _open.Find(r => (referenceName == null || r.ReferenceName == referenceName)
                && string.Equals(((IRecording)r.RecordingInterface).Filename, path, StringComparison.OrdinalIgnoreCase));
            if (item == null)
                return;
            lock (_open)
                _open.Remove(item);
            _manager.OnClosed(path, referenceName);
            RecordingClosed?.Invoke(this, path, referenceName);
        }

        private void CloseReference(string referenceName)
        {
            RmOpenRecording item = _open.Find(r => r.ReferenceName == referenceName);
            if (item != null)
                CloseRecording(((IRecording)item.RecordingInterface).Filename, referenceName);
        }
    }
}
