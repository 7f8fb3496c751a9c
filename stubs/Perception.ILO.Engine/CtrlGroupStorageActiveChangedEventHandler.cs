// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): raised when storing starts or stops.
namespace Perception.ILO.Engine
{
    public delegate void CtrlGroupStorageActiveChangedEventHandler(object sender, bool newValue);
}
