namespace Perception
{
    /// <summary>A preferences page that shows a help text beside its editor.</summary>
    public interface ISettingsControlHelp
    {
        string HelpText { get; }
    }
}
