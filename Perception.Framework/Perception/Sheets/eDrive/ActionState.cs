namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// Whether an application sheet is told before (Pre) or after (Post) a program action (IApplicationSheet).
    /// It stands in this namespace because the sheets of other namespaces name System.Action as Action.
    /// </summary>
    public enum ActionState
    {
        Pre,
        Post,
    }
}
