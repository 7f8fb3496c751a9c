// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlEntryType with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlEntryType
    {
        CET_ClosedList = 1,
        CET_NumericOneOf = 2,
        CET_OpenList = 3,
        CtrlEntryBinary = 4,
        CtrlEntryEnumerated = 5,
        CtrlEntryTriggered = 6,
        EditControl = 7,
        EnumeratedGroupBox = 8,
        EnumeratedList = 9,
        ctrlEntryDropList = 10,
        ctrlEntryDropListEditable = 11,
        ctrlEntryList = 12,
    }
}
