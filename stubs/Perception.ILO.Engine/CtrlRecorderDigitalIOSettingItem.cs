// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlRecorderDigitalIOSettingItem with the members the program uses.
namespace Perception.ILO.Engine
{
    [System.Flags]
    public enum CtrlRecorderDigitalIOSettingItem
    {
        StrainCalibrationChannel1 = 1,
        StrainCalibrationChannel2 = 2,
    }
}
