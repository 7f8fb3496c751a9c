// Stand-in for the engine's driver type library interface _IDrvConfigurationMonitorEvents (PerceptionDriver COM type library): the members the drivers implement.
namespace PerceptionDriver
{
    /// <summary>
    /// Events a configuration monitor raises to the engine.
    /// </summary>
    public interface _IDrvConfigurationMonitorEvents
    {
        void NewMainframe(string ConnectionXML, string Name);
        void MainframeDisconnected(string ConnectionXML, string Name);
        void NetworkInformationChanged(string Name, string ConnectionXML, string SubnetMask, string MACAddress, int SampleRate, bool TimeSync);
    }
}
