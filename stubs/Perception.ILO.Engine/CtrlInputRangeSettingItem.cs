// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlInputRangeSettingItem with the members the program uses.
namespace Perception.ILO.Engine
{
    [System.Flags]
    public enum CtrlInputRangeSettingItem
    {
        IRSI_ActualLowerValue = 1,
        IRSI_ActualUpperValue = 2,
        IRSI_AutoEnabled = 4,
        IRSI_Invert = 8,
        IRSI_Span = 16,
        IRSI_UpperValue = 32,
    }
}
