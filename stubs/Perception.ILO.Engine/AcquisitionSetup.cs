// Stand-in for the engine's acquisition setup object (COM type library Perception.ILO.Engine): plain values that
// tell of their changes.
using System.ComponentModel;
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine
{
    internal class AcquisitionSetup : IAcquisitionSetup, IAcquisitionTriggerSetup, IAcquisitionRecordingSetup
    {
        private int _dataStorageMode;
        private string _diskLocation;

        public event PropertyChangedEventHandler PropertyChanged;

        public int DataStorageMode
        {
            get { return _dataStorageMode; }
            set { _dataStorageMode = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DataStorageMode))); }
        }

        public string DiskLocation
        {
            get { return _diskLocation; }
            set { _diskLocation = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DiskLocation))); }
        }

        public IAcquisitionTriggerSetup TriggerSetup { get { return this; } }
        public IAcquisitionRecordingSetup RecordingSetup { get { return this; } }
    }
}
