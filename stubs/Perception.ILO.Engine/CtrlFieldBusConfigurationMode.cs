// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): EtherCAT configuration modes of the mainframe.

namespace Perception.ILO.Engine
{
    public enum CtrlFieldBusConfigurationMode
    {
        CtrlFieldBusConfigurationMode_InputModule = 0,
        CtrlFieldBusConfigurationMode_OutputModule = 1
    }
}
