namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for classes that provide data.
    /// 
    /// Each data source should inherit this interface.
    /// </summary>
    public interface IPWDataNotifier
    {
        /// <summary>
        /// Event that shall be raised whenever one wants to provide data to a data consumer (e.g. the power wizard).
        /// The event is raised with start and end time. Whenever data is generally available of a provider, and
        /// this data happened to be requested through data requests, the event is also raised.
        /// </summary>
        event DataAddedEventHandler DataAdded;

        /// <summary>
        /// Inform the provider that the consumer is ready to retrieve data requests directly. Only called if the provider is the driving one. Not called if a provider is connected to the PW directly.
        /// </summary>
        void StartProviding();

        /// <summary>
        /// Inform the provider that he should stop providing data
        /// </summary>
        void StopProviding();

        /// <summary>
        /// Gets whether the data providing is allowed. This may generally be possible, it depends on whether e.g. the
        /// provider has all required data available in order to be called again.
        /// </summary>
        bool ProvidingAllowed { get; }
    }
}
