namespace Perception.Common
{
    /// <summary>A start client's answer when a measurement is about to start.</summary>
    public enum StartCondition
    {
        Proceed,
        Allow = Proceed,
        RejectedByUser
    }
}
