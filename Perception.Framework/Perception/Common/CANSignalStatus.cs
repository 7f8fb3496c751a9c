namespace Perception.Common
{
    /// <summary>The outcome of checking a CAN signal's setup.</summary>
    public enum CANSignalStatus
    {
        OK,
        InvalidMessage,
        ModeSetupError,
        InvalidScaling,
        InvalidBitRange,
        InvalidDataSize,
        UnknownDataType,
    }
}
