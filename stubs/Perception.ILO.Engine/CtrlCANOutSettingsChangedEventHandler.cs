// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): raised when a setting of the CAN-out adapter changes.
namespace Perception.ILO.Engine
{
    public delegate void CtrlCANOutSettingsChangedEventHandler(object sender, CtrlCANOutSettingItem mask, CtrlCANBusMode canMode, double updateRate, CtrlCANBusEndianMode endianness, int automaticIndexStart, bool enabled, int ctrlMsgId, int eventMsgId);
}
