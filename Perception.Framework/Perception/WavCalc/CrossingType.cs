namespace Perception.WavCalc
{
    /// <summary>Direction in which a signal crosses a level: lower to upper, upper to lower, or either.</summary>
    public enum CrossingType
    {
        LtoU = 0,
        UtoL = 1,
        Both = 2,
    }
}
