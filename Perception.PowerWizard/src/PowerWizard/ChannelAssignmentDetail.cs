namespace Perception.PowerWizard
{
    /// <summary>
    /// How the channel assignment list is grouped: by mainframe only, by diagram component, or by
    /// component connector.
    /// </summary>
    internal enum ChannelAssignmentDetail
    {
        None,
        Component,
        Connector,
    }
}
