/*
 * Defines integer codes for kinds of signal conditioners as compile-time constants. No two codes
 * share a value: they run 1 to 16, then 30 to 32, then 100.
 */
namespace Perception.SensorManagement
{
    #region Constant words corresponding to the known signal conditioners for SELDAVIK
    internal static class GenericTypes
    {
        internal const int STRAINGAGE_SENS = 1;
        internal const int BRIDGE_SENS = 2;
        internal const int LVDT_SENS = 3;
        internal const int V_SENS = 4;
        internal const int CUR_SENS = 5;
        internal const int FREQ_SENS = 6;
        /// <summary>
        /// TC_SENS is 8 and RTD_SENS is 7, so the declaration order here is not numeric order.
        /// </summary>
        internal const int TC_SENS = 8;
        internal const int RTD_SENS = 7;
        internal const int PIEZO_SENS = 9;
        internal const int RESISTOR_SENS = 10;
        internal const int INDBRIDGE_SENS = 11;  //A1 INDUKTIV
        internal const int INCREMENTAL_SENS = 12;
        internal const int CHARGE_SENS = 13;
        internal const int POTI_SENS = 14;       //A2
        internal const int PWM_SENS = 15;
        internal const int TIME_SENS = 16;
        /// <summary>
        /// Values 17 to 29 are not assigned, so this block begins at 30.
        /// </summary>
        internal const int SSI_SENS = 30; //PC02   
        internal const int IEPE_SENS = 31; //PC06  
        internal const int PRESSURE_SENS = 32; //PC05  

        internal const int CAN_SENS = 100;
    }

    #endregion
}
