namespace Perception.Common
{
    /// <summary>The icons of the program's message box.</summary>
    public enum PerceptionMessageBoxIcon
    {
        None = 0,
        Information = 1,
        Warning = 2,
        Error = 3,
        Question = 4,
        ExclamationYellow = 5,
        Hand = 6,
        HandPointer = 7,
    }
}
