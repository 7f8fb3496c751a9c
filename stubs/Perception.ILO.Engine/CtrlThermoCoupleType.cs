// Stand-in for the engine's thermocouple types (COM type library Perception.ILO.Engine).
namespace Perception.ILO.Engine
{
    public enum CtrlThermoCoupleType
    {
        CtrlThermoCoupleTypeB = 0,
        CtrlThermoCoupleTypeE = 1,
        CtrlThermoCoupleTypeJ = 2,
        CtrlThermoCoupleTypeK = 3,
        CtrlThermoCoupleTypeN = 4,
        CtrlThermoCoupleTypeR = 5,
        CtrlThermoCoupleTypeS = 6,
        CtrlThermoCoupleTypeT = 7,
    }
}
