/*
 * Lists the minimum pulse width choices as plain sequential values from 0.
 */
namespace Perception.PowerWizard.Interfaces
{
    public enum PWMinimumPulseWidth
    {
        /// <summary>
        /// Suffixes give the width in microseconds, with 01, 02 and 05 meaning 0.1, 0.2 and 0.5.
        /// </summary>
        MinimumPulseWidth_01us,
        MinimumPulseWidth_02us,
        MinimumPulseWidth_05us,
        MinimumPulseWidth_1us,
        MinimumPulseWidth_2us,
        MinimumPulseWidth_5us,
        MinimumPulseWidth_10us,
        /// <summary>
        /// The s_ entries continue at 7, after MinimumPulseWidth_10us (6), in name order rather
        /// than width order, so 128 ms sorts before 8 µs.
        /// </summary>
        s_Off_0_Ms = 7,
        s_Pulse_128_Msec = 8,
        s_Pulse_32_Msec = 9,
        s_Pulse_512_Microsec = 10,
        s_Pulse_64_Msec = 11,
        s_Pulse_8_Microsec = 12,
        s_Pulse_8_Msec = 13,
    }
}
