namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Told when a group of data providers is renamed.
    /// </summary>
    public interface IPWDataProvidersRename
    {
        void UpdateDataProvidersIdentifiers(string previousGroupName, string groupName);
    }
}
