namespace Perception.SensorManagement
{
    internal static class SensorScaling
    {
        
        //To be consider only this cases (with the ZERO offset)
        //use "sensor.scaleType & (TaskScalingType)" to find the type of scaling that each channel uses 
        internal const int SCALING_STRAINGAGE = 0x00000000;  //Read
        /// <summary>
        /// STRAINGAGE and TWOPOINT are both 0, meaning no scaling bit set, so "scaleType &amp;
        /// flag" always gives 0 for them; test them as scaleType having none of the bits 0 to 5
        /// set.
        /// </summary>
        internal const int SCALING_TWOPOINT = 0x00000000;  //Read
        /// <summary>
        /// Bits 0 to 5 pick the scaling method, e.g. ZEROSPAN | LINEAR_TABLE = 0x3.
        /// </summary>
        internal const int SCALING_ZEROSPAN = 0x00000001;  //Read
        internal const int SCALING_LINEAR_TABLE = 0x00000002;  //Read
        internal const int SCALING_ONE_POLYNOM = 0x00000004;  //Read
        internal const int SCALING_LINEAR_TABLE_CORRECTION = 0x00000008;
        internal const int SCALING_ONE_POLYNOM_CORRECTION = 0x00000010;
        internal const int SCALING_MUTIPLE_POLYNOMS = 0x00000020;

        /// <summary>
        /// GAIN, OFF and INTERNAL use bits 6 to 8 and can be set alongside a method bit, e.g.
        /// ZEROSPAN | INTERNAL = 0x101.
        /// </summary>
        internal const int SCALING_GAIN = 0x00000040;
        internal const int SCALING_OFF = 0x00000080; //bit 7 set corresponds to scaling off
        internal const int SCALING_INTERNAL = 0x00000100; //bit 8 set corresponds to internal scaling

    }
}
