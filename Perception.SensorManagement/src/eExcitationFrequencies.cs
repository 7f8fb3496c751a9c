/*
 * Lists excitation frequency choices. UNKNOWN is -1 and is hidden from property grids by
 * Browsable(false), so the default value, 0, is AUTO.
 */
using System.ComponentModel;

namespace Perception.SensorManagement
{
    #region Enums
    /// <summary>
    ///  eExcitationFrequencies 
    /// </summary>
    internal enum eExcitationFrequencies
    {
        [Browsable(false)]
        UNKNOWN = -1,
        AUTO = 0,
        DC = 1,
        Hz_75 = 2,
        Hz_225 = 3,
        Hz_600 = 4,
        Hz_4800 = 5,
        Hz_9600 = 6
    }
    #endregion
}
