// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlRecorderDigitalIOMode with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlRecorderDigitalIOMode
    {
        OutputHigh = 1,
        OutputLow = 2,
    }
}
