using System;

namespace Perception.SensorManagement
{
    #region Enums

    /// <summary>
    /// ThermoCouple Type temperature type
    /// </summary>
    /// <remarks>
    /// Temperature formats typesare:
    /// <list type="bullet">
    /// <item>B</item>
    /// <item>E</item>
    /// <item>J</item>
    /// <item>K</item>
    /// <item>N</item>
    /// <item>R</item>
    /// <item>S</item>
    /// <item>T</item>
    /// <item>C</item>
    /// </list>
    /// </remarks>
    internal enum ThermoCoupleTypeTeds
    {
        /// <summary>
        /// B is 0 and the rest count up to C = 8, one below TemperatureType for B to T; only the
        /// nine thermocouple letters exist here.
        /// </summary>
        B = 0,
        E,
        J,
        K,
        N,
        R,
        S,
        T,
        C
    }
    #endregion
}
