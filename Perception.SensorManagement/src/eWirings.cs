/*
 * Names wire counts 2 to 6 by value. UNKNOWN is -1 and hidden from property grids, and 0 names no
 * member.
 */
using System.ComponentModel;

namespace Perception.SensorManagement
{
    #region Enums
    /// <summary>
    ///  eWirings 
    /// </summary>
    internal enum eWirings
    {
        [Browsable(false)]
        UNKNOWN = -1,
        WIRE_2 = 2,
        WIRE_3 = 3,
        WIRE_4 = 4,
        WIRE_5 = 5,
        WIRE_6 = 6
    }
    #endregion

}
