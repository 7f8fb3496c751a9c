using System;

namespace Perception.SensorManagement
{
    #region Enums
    /// <summary>
    /// BridgeTypeTeds enumeration for the bridge types stored in TEDS.
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item>Full</item>
    /// <item>Half</item>
    /// <item>Quarter</item>
    /// </list>
    /// </remarks>
    internal enum BridgeTypeTeds
    {
        /// <summary>
        /// These TEDS codes differ from BridgeType (Quarter is 0 here, 1 there; Full is 2 here, 4
        /// there), so convert between the two enums by name, never by casting the number.
        /// </summary>
        Quarter = 0x00000000,
        Half = 0x00000001,
        Full = 0x00000002,
    }
    #endregion
}
