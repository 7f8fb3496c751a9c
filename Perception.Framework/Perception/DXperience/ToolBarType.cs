namespace Perception.DXperience
{
    /// <summary>The bars of a workbook.</summary>
    public enum ToolBarType
    {
        MainMenu = 0,
        Command = 1,
        Acquisition = 2,
        Logbook = 3,
        ExperimentStatus = 4,
        Statusbar = 5,
    }
}
