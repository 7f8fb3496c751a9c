namespace Perception.SensorManagement
{
    #region Enums

    /// <summary>
    /// ElectricalCharge_Flow enumeration
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item>DC</item>
    /// <item>BipolarDC</item>
    /// <item>AC</item>
    /// </list>
    /// </remarks>
    internal enum ElectricalCharge_Flow
    {
        /// <summary>
        /// DC is 0 and so is the default value of an unset field of this enum type.
        /// </summary>
        DC = 0,
        BipolarDC = 1,
        AC = 2
    }
    #endregion
}
