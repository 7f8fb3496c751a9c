// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the states an
// acquisition goes through.
namespace Perception.ILO.Engine
{
    public enum CtrlAcquisitionState
    {
        Idle = 0,
        Recording = 1,
        Done = 2,
        CompleteError = 3,
    }
}
