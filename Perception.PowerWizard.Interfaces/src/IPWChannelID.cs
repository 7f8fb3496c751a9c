namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for a unique channel ID.
    /// </summary>
    public interface IPWChannelID
    {
        /// <summary>
        /// Unique ID of the channel
        /// </summary>
        string Identifier { get; }
    }
}
