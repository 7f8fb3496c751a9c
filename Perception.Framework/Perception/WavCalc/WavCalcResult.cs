namespace Perception.WavCalc
{
    /// <summary>Outcome of a waveform calculation.</summary>
    public enum WavCalcResult
    {
        OK = 0,
        NoData = 1,
        NoPeriod = 2,
        NoPulse = 3,
    }
}
