namespace Perception.PowerWizard
{
    /// <summary>The restriction IDs of the setpoint table component's menu items (their Tag).</summary>
    public enum SetpointTableRestrictionsID
    {
        Delete = 1,
    }
}
