// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): raised with the number of recorders in each acquisition state.
namespace Perception.ILO.Engine
{
    public delegate void CtrlGroupAcquisitionStateChangedEventHandler(object sender, int running, int oneShot, int stopping, int paused, int idle);
}
