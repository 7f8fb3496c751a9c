namespace Perception.PowerWizard
{
    /// <summary>The restriction IDs of the setpoint map component's menu items (their Tag).</summary>
    public enum SetpointMapRestrictionsID
    {
        Delete = 1,
        Properties,
    }
}
