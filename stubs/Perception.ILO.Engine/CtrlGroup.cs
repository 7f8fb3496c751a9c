// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): a group of recorders and
// its acquisition state. The stand-in acquires nothing, so it is idle and stores nothing.
namespace Perception.ILO.Engine
{
    public class CtrlGroup
    {
        public bool AcquisitionIdle { get { return true; } }
        public bool StorageActive { get { return false; } }
        public event CtrlGroupAcquisitionStateChangedEventHandler AcquisitionStateChanged;
        public event CtrlGroupStorageActiveChangedEventHandler StorageActiveChanged;
    }
}
