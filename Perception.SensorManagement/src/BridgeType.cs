using System;

namespace Perception.SensorManagement
{
    #region Enums

    /// <summary>
    /// BridgeType enumeration uses bit masking for different types of bridges.
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item>Unknown The bridge type is unknown</item>
    /// <item>Quarter The bridge is a quarter bridge</item>
    /// <item>Half The bridge is a half bridge</item>
    /// <item>Full The bridge is a full bridge</item>
    /// </list>
    /// </remarks>
    internal enum BridgeType
    {
        /// <summary>
        /// Unknown is -1, which has every bit set, so a mask test like (value &amp; Full) != 0 is
        /// true for it; test Unknown by equality before any mask test.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Quarter, Half and Full each own one bit, so a set of allowed bridges is their OR, e.g.
        /// Quarter | Full = 0x5.
        /// </summary>
        Quarter = 0x00000001,
        Half = 0x00000002,
        Full = 0x00000004
    }
    #endregion
}
