namespace Perception
{
    /// <summary>What happens to a sheet of a type at start: nothing, it is created, or created and shown.</summary>
    public enum SheetStartupBehavior
    {
        None = 0,
        Create = 1,
        CreateAndShow = 2,
        // The names the eDrive sheet sets them by
        DefaultVisible = None,
        AlwaysHidden = Create,
        AlwaysVisible = CreateAndShow,
    }
}
