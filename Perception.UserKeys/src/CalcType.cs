/*
 * Lists the calculations a key can ask for; the IsCalculationEnabled and EnableCalculation methods
 * of ICalcKeyButton take these values.
 */
namespace Perception.UserKeys
{
    // Calculation option
    public enum CalcType
    {
        RMS,
        Mean,
        Sigma,
        Max,
        MaxPos,
        Min,
        MinPos,
        PeakPeak,
        AreaUnderCurve,
        EnergyUnderCurve,
        Period,
        Frequency,
        Cycles,
        RiseTime,
        RiseTimePosition,
        FallTime,
        FallTimePosition,
        PulseTime,
        PulseTimePosition
    }
}
