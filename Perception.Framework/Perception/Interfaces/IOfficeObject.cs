namespace Perception.Interfaces
{
    /// <summary>A component the program can place in an office document (report, print), by its kind.</summary>
    public interface IOfficeObject
    {
        OfficeObjectType Type { get; }
    }
}
