namespace Perception.PowerWizard
{
    /// <summary>The restriction IDs of the setup editor's menu and tool bar items (their Tag).</summary>
    public enum PowerWizardRestrictionID
    {
        LoadSetup = 1,
        SaveSetup,
        ClearSetup,
        ApplicationSelection,
        ChannelAssignment,
        GettingStarted,
        LoadFormulasFromActiveRecording,
        LoadSetpointSetpointCollection,
        SaveSetpointCollection,
        CloseSetpointCollection,
        EditSetpointCollections,
    }
}
