namespace Perception.Common
{
    /// <summary>How a number format writes values: as .NET writes them, or as a meter's digits with an optional unit prefix.</summary>
    public enum FormattingType
    {
        Default,
        Scientific,
    }
}
