// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): raised when a field bus setting of a mainframe changes.
namespace Perception.ILO.Engine
{
    public delegate void CtrlFieldBusSettingsChangedEventHandler(object sender, CtrlFieldBusSettingItem mask, CtrlFieldBusConfigurationMode configMode, double minimumLatency, bool overrideLatency, double userDefinedLatency, bool overrideNaN, double userDefinedNaN);
}
