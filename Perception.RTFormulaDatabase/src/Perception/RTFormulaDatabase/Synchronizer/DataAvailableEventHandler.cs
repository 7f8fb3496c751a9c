namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>All subscriptions of the group hold data for the section.</summary>
    public delegate void DataAvailableEventHandler(object sender, Section section, string groupName);
}
