/*
 * Licensing enumerations: option bits a key can grant, function and query codes, expiration flags,
 * key kinds, status and error codes, and program numbers. PerceptionOptions and KeyExpiration are
 * bit flags combined with OR; the rest are plain values.
 */
namespace Perception
{

    /// <summary>
    /// Package members are fixed unions of single bits. For example, PackageStandard 0x80002 is X64
    /// | SingleMainframe. PackageFreeViewer is 0, so HasFlag with it is always true.
    /// </summary>
    [System.Flags]
    enum PerceptionOptions { MultiWorkbook = 1, SingleMainframe = 2, MultiMainframe = 4, Analysis = 8, Reporting = 0x10, BasicFFT = 0x20, RemoteControl = 0x40, VideoPlayback = 0x80, CSIRuntime = 0x100, STL = 0x200, Info = 0x400, HighPowerHighVoltage = 0x800, Demo = 0x4000, Team = 0x10000, Sequencer = 0x20000, HighVoltageImpulseAnalysis = 0x40000, X64 = 0x80000, CsiDemo = 0x400000, eDrive = 0x800000, Beckhoff = 0x1000000, Options = 0x4FD, PackageFreeViewer = 0, PackageViewerEnterprise = 0x804B9, PackageStandard = 0x80002, PackageAdvanced = 0x8049B, PackageEnterprise = 0x804BF };

    enum KeyFunc { Init = 1, Exit, Data, Network, UpdateKey, ShutDown, WriteData, ReadData };

    enum KeyInfo { Status = 1, Id, UserId, Expiration, ProgramData, UserCount, StationCount, EngineeringKey, KeyID, Registered, Request, FileID, KeyType };

    [System.Flags]
    enum KeyExpiration { None = 0, Maintenance = 1, BetaExpired = 2, Demo = 4, BetaRequired = 8, PrivateExpired = 0x10 };

    /// <summary>
    /// Members after File take implicit consecutive values: Integrated is 0x1001, Free is 0x1002
    /// and Offline is 0x1003.
    /// </summary>
    enum KeyType { Undefined = -1, Hasp_Local = 0, Hasp_10 = 10, Hasp_50 = 10, Hasp_Unlimited = 250, File = 0x1000, Integrated, Free, Offline };

    enum KeyStatus
    {
        Successful = 0,
        StationCountExceeded = 133,
        DefectKey = 9999,
        NoLicense = 0x40000000,
        /// <summary>
        /// Each base starts a block whose unassigned members count up from it. For example,
        /// LicenseRpcCallFailed is 0x40002006 and LicenseInvalidSystem is 0x40003005.
        /// </summary>
        LicenseRpcBase = 0x40002000,
        LicenseRpcCompose,
        LicenseRpcBindFromString,
        LicenseRpcBindingResolve,
        LicenseRpcNoServer,
        LicenseRpcException,
        LicenseRpcCallFailed,
        LicenseXmlBase = 0x40003000,
        LicenseXmlDoc,
        LicenseTampered,
        LicenseNoSignature,
        LicenseInvalidXml,
        LicenseInvalidSystem
    };

    enum KeyError { NoError = 0, Status, Expired };

    enum Prog { Perception = 1, PerceptionExports = 3, TeamProView = 5, DataViewer = 7, DemoProgrammer = 9, VisionNet = 11, PerceptionExtended = 13, GEN3t = 15, DSPAcquisitionBoard = 17, EngineeringTooling = 19, Calibration = 21 };
}
