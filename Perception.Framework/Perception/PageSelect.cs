namespace Perception
{
    /// <summary>The page of the measurement-uncertainty sheet a call works on.</summary>
    public enum PageSelect
    {
        All,
        DC,
        AC,
        Mechanical
    }
}
