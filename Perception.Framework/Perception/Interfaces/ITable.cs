namespace Perception.Interfaces
{
    /// <summary>A table component seen as a user table (rows of cells with their texts).</summary>
    public interface ITable
    {
        IUserTable UserTable { get; }
    }
}
