// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlSettingType with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlSettingType
    {
        CST_Double = 1,
        CST_Integer = 2,
        ctrlSettingTypeFloat = 3,
        ctrlSettingTypeNumeric = 4,
    }
}
