// Stand-in for the engine's driver type library interface IDrvConfigurationMonitor (PerceptionDriver COM type library): the members the engine calls.
namespace PerceptionDriver
{
    /// <summary>
    /// A driver's configuration monitor, the object the engine creates for each driver: it looks for the
    /// driver's mainframes and reports them through _IDrvConfigurationMonitorEvents.
    /// </summary>
    public interface IDrvConfigurationMonitor
    {
        void PollForMainframes();

        /// <summary>The driver's mainframe that the connection XML (as the driver reported it) names.</summary>
        void GetMainframe(string argumentsXML, out IDrvCtrlMainFrame mainframe);

        /// <summary>Restarts the driver's mainframe that the connection XML names.</summary>
        void Reboot(string NameOrAddress, string Password);
    }
}
