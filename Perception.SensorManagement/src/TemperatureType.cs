using System;

namespace Perception.SensorManagement
{
    #region Enums

    /// <summary>
    /// sTemperature Type temperature type
    /// </summary>
    /// <remarks>
    /// Temperature formats typesare:
    /// <list type="bullet">
    /// <item>Unknow</item>
    /// <item>B</item>
    /// <item>J</item>
    /// <item>K</item>
    /// <item>N</item>
    /// <item>R</item>
    /// <item>S</item>
    /// <item>T</item>
    /// <item>PT10</item>
    /// <item>PT100</item>
    /// <item>PT1000</item>
    /// <item>PT500</item>
    /// <item>C</item>
    /// <item>E</item>
    /// </list>
    /// </remarks>
    internal enum TemperatureType
    {
        /// <summary>
        /// Unknown is -1; B starts at 1 and the rest count up, so E = 2, T = 8, PT10 = 9, PT2000 =
        /// 13 and C = 14.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// For B to T the TEDS value is this value minus 1 (K = 4 here, 3 in ThermoCoupleTypeTeds),
        /// but C is 14 here and 8 there, so C cannot use that offset.
        /// </summary>
        B = 1,
        E,
        J,
        K,
        N,
        R,
        S,
        T,
        PT10,
        PT100,
        PT1000,
        PT500,
        PT2000,
        C
    }
    #endregion
}
