namespace Perception.DXperience
{
    /// <summary>The menus whose state is refreshed as the program's state changes.</summary>
    public enum MenuType
    {
        File = 0,
        Edit = 1,
        ExperimentFile = 2,
        Window = 3,
    }
}
