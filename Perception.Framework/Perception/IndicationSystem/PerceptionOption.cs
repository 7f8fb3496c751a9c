namespace Perception.IndicationSystem
{
    /// <summary>The key options as the indication system names them.</summary>
    public enum PerceptionOption
    {
        opFullVersion = 0,
    }
}
