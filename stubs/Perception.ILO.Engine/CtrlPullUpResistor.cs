// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlPullUpResistor with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlPullUpResistor
    {
        None = 0,
    }
}
