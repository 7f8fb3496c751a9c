namespace Perception.Components.Dialog.SetupForms
{
    /// <summary>What the first column of a user table shows.</summary>
    public enum RowHeadingSelection
    {
        None = 0,
        Numbers = 1,
        Names = 2,
    }
}
