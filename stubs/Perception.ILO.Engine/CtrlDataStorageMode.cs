// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): how the acquisition
// stores its data.
namespace Perception.ILO.Engine
{
    public enum CtrlDataStorageMode
    {
        Continuous = 0,
        FastSlow = 1,
        Slow = 2,
        Acquisition = 3,
        AcquisitionAutoStore = 4,
        AcquisitionManualStore = 5,
    }
}
