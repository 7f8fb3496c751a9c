// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): how the acquisition
// stores its data.
namespace Perception.ILO.Engine
{
    public enum CtrlDataStorageMode
    {
        Continuous = 0,
        FastSlow = 1,
        /// <summary>Continuous storage at a fast and a decimated slow rate.</summary>
        DecimatedContinuousStorage = FastSlow,
        Slow = 2,
        Acquisition = 3,
        AcquisitionAutoStore = 4,
        AcquisitionManualStore = 5,
        /// <summary>The recording is held in the mainframe's memory only.</summary>
        ToRAM = 6,
        CDSMTriggered = 7,
        DualPostProcessed = 8,
        DualRPM = 9,
    }
}
