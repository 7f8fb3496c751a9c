namespace Perception
{
    /// <summary>Menu items that restrictions can forbid.</summary>
    public enum MenuItemType
    {
        HelpViewHelp = 0,
    }
}
