namespace Perception.Interfaces
{
    /// <summary>The kind of a component placed in an office document.</summary>
    public enum OfficeObjectType
    {
        Display = 0,
        Table = 1,
        Image = 2,
    }
}
