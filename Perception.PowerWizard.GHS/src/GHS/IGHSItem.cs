using Perception.ILO.Engine;

namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// A Power Wizard channel made from a GHS engine item: the mainframe and recorder it belongs to,
    /// and whether one of its data sources is the given pool entry.
    /// </summary>
    internal interface IGHSItem
    {
        CtrlMainFrame Mainframe { get; }

        CtrlRecorder Recorder { get; }

        bool ContainsDatasource(string poolEntryPath);
    }
}
