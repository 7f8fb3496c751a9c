namespace Perception.SensorManagement
{
    #region CapabilityRestrictionMask
    /// <summary>
    /// CapabilityRestrictionMask enumeration
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item>Usage</item>
    /// <item>LowerBound</item>
    /// <item>UpperBound</item>
    /// <item>StepSize</item>
    /// <item>ValueList</item>
    /// <item>ValueItemEnabled</item>
    /// </list>
    /// </remarks>
    internal enum CapabilityRestrictionMask
    {
        /// <summary>
        /// Each member is a single bit, so several restrictions combine by OR, e.g. LowerBound |
        /// UpperBound | StepSize = 0xE, and each is tested with a mask.
        /// </summary>
        Usage = 0x00000001,
        LowerBound = 0x00000002,
        UpperBound = 0x00000004,
        StepSize = 0x00000008,
        ValueList = 0x00000010,
        ValueItemEnabled = 0x00000020
    }
    #endregion
}
