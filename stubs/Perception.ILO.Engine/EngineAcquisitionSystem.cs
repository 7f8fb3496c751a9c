// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the acquisition
// system's state and setup. The process has one; its state is what the acquisition (or a test
// standing in for it) last set.
using System.ComponentModel;
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine
{
    public class EngineAcquisitionSystem : IAcquisitionSystem, IAcquisitionSetup, IAcquisitionRecordingSetup
    {
        public static readonly EngineAcquisitionSystem Instance = new EngineAcquisitionSystem();
        private CtrlAcquisitionState _acquisitionState = CtrlAcquisitionState.Idle;
        private CtrlDiskLocation _diskLocation = CtrlDiskLocation.CDLDefault;

        public event PropertyChangedEventHandler PropertyChanged;

        public CtrlAcquisitionState AcquisitionState
        {
            get { return _acquisitionState; }
            set
            {
                if (_acquisitionState == value)
                    return;
                _acquisitionState = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AcquisitionState)));
            }
        }

        public IAcquisitionSetup AcquisitionSetup { get { return this; } }

        IAcquisitionRecordingSetup IAcquisitionSetup.RecordingSetup { get { return this; } }

        public CtrlDiskLocation DiskLocation
        {
            get { return _diskLocation; }
            set
            {
                if (_diskLocation == value)
                    return;
                _diskLocation = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DiskLocation)));
            }
        }
    }
}
