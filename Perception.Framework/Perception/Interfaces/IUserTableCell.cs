namespace Perception.Interfaces
{
    /// <summary>A cell of a user table: the text the user entered (before any formatting).</summary>
    public interface IUserTableCell
    {
        string OriginalText { get; set; }
    }
}
