namespace Perception.Restrictions
{
    /// <summary>Chooses which controls the definer mode restricts; no control declares itself restrictable here.</summary>
    public class ControlRestrictionsSetupForm : Perception.Dialogs.SimpleDialog
    {
        public ControlRestrictionsSetupForm() : base("Control restrictions", "No restrictable controls.")
        {
        }
    }
}
