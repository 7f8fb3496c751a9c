namespace Perception.PowerWizard
{
    /// <summary>The restriction IDs of the meter and display components' menu items (their Tag).</summary>
    public enum PWMeterRestrictionsID
    {
        Delete = 1,
    }
}
