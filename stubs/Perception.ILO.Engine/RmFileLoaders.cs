// Stand-in for the engine's list of recording file loaders (COM type library Perception.ILO.Engine).
using System.Collections.Generic;
using RecordingInterface;

namespace Perception.ILO.Engine
{
    public class RmFileLoaders
    {
        private readonly List<IRecordingLoader> _loaders = new List<IRecordingLoader>();

        public IList<IRecordingLoader> Loaders { get { return _loaders; } }

        public void RegisterLoader(IRecordingLoader loader)
        {
            if (!_loaders.Contains(loader))
                _loaders.Add(loader);
        }
    }
}
