namespace Perception.SensorManagement
{
    #region Enums

    /// <summary>
    /// Sensor connection access mode
    /// </summary>
    internal enum SqlConnectionAccess
    {
        /// <summary>
        /// Standard access
        /// </summary>
        Standard,
        /// <summary>
        /// Shared read access
        /// </summary>
        SharedRead,
        /// <summary>
        /// Exclusive access
        /// </summary>
        Exclusive
    }
    #endregion
}
