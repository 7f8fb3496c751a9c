// Stand-in for the engine's driver type library interface IDrvCtrlMainFrame (PerceptionDriver COM type library): the members the drivers implement.
namespace PerceptionDriver
{
    /// <summary>
    /// A mainframe the engine works with: connected, its recorders, how it is reached.
    /// </summary>
    public interface IDrvCtrlMainFrame
    {
        void Connect();
        void Disconnect();
        bool IsConnected { get; }
        int RecorderCount { get; }
        object GetRecorder(int index);
        void GetConnectionInfo(out PlazaConnectionType eProtocol, out string CommPath, out string UserName, out string WorkstationName);
    }
}
