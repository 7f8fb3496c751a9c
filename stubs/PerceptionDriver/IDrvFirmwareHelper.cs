// Stand-in for the engine's driver type library interface IDrvFirmwareHelper (PerceptionDriver COM type library): the members the drivers implement.
namespace PerceptionDriver
{
    public interface IDrvFirmwareHelper
    {
        string GetCurrentFirmwareFile(string NameOrAddress);
        string GetFirmwareFile(string NameOrAddress, int nMajorVersion, int nMinorVersion, int nBuidNumber);
        string GetLatestCurrentFirmwareFile(string NameOrAddress);
        string GetLatestFirmwareFile(string NameOrAddress, int nMajorVersion, int nMinorVersion, ref int nBuidNumber);
        bool RebootAfterFirmwareUpdateRequired { get; }
    }
}
