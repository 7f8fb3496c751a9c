// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlEntryEnabled with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlEntryEnabled
    {
        Disabled = 1,
        CEE_Disabled = Disabled,
        ctrlEntryDisabled = Disabled,
        eentNotEnabled = Disabled,
    }
}
