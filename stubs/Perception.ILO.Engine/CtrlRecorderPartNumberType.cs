// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the part numbers
// of recorders (acquisition cards), with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlRecorderPartNumberType
    {
        PN_AutoDetect = 0,
        GN310_FAST,
        GN610_FAST,
        GN610_FAST_PLUS,
        EC200_C600,
        EC201_C600,
        EC210_C204,
        PN_EOL4500 = 100,
        PN_M003 = 101,
    }
}
