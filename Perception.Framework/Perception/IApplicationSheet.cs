namespace Perception
{
    /// <summary>A sheet that belongs to an application (e.g. eDrive) rather than to the user.</summary>
    public interface IApplicationSheet : ISheet
    {
        /// <summary>Told before (Pre) and after (Post) the program's actions, e.g. its start; false vetoes the action.</summary>
        bool PerformAction(Sheets.eDrive.ActionState state, Sheets.eDrive.Action action, params object[] args);
    }
}
