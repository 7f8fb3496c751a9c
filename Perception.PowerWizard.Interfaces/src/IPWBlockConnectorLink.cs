namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Link between to connectors of two blocks
    /// </summary>
    public interface IPWBlockConnectorLink
    {
        /// <summary>
        /// Source block of the link
        /// </summary>
        IPWBlockConnector Source { get; set; }

        /// <summary>
         /// Destination block of the link
         /// </summary>
        IPWBlockConnector Destination { get; set; }
    }
}
