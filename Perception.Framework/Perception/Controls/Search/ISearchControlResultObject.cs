namespace Perception.Controls.Search
{
    /// <summary>One result a search control lists: its text (ToString), category and unique name.</summary>
    public interface ISearchControlResultObject
    {
        string Category { get; }
        string UniqueName { get; }
        bool OnTop { get; }
    }
}
