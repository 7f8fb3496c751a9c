namespace Perception.PowerWizard
{
    /// <summary>
    /// The pages of the offset angle dialog, in the order the user walks through them.
    /// </summary>
    internal enum CurrentView
    {
        Info,
        Setup,
        Display,
    }
}
