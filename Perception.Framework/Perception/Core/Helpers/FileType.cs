namespace Perception.Core.Helpers
{
    /// <summary>The kinds of files the program opens.</summary>
    public enum FileType
    {
        Unknown = 0,
        Workbench = 1,
        Experiment = 2,
    }
}
