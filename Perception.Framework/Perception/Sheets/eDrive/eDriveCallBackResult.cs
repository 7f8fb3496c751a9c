namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// The result of an eDrive automation call (IeDriveSetup). The setup panel answers Success/Failed, the setup
    /// sheet Ok/Error: the same outcomes under two names.
    /// </summary>
    public enum eDriveCallBackResult
    {
        Success = 0,
        Ok = Success,
        Failed = 1,
        Error = Failed,
        NotImplemented = 2,
        NotSupported = 3,
        ArgumentError = 4
    }
}
