namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// This interface is used for classes that implement data averaging for consumers (e.g. the Power Wizard)
    /// </summary>
    public interface IPWDataAverager
    {
        /// <summary>
        /// Averaging settings
        /// </summary>
        IPWAveragerSettings Settings { get; set; }

        /// <summary>
        /// Registers a data provider
        /// </summary>
        /// <param name="provider">Provider for which average data shall be provided, e.g. to create data cycles</param>
        /// <param name="consumer">Consumer of the provider for which average data shall be provided, e.g. to create data cycles</param>
        /// <returns>The averager data provider the consumer shall read the data from instead of the original provider</returns>
        IPWDataProvider RegisterConsumer(IPWDataProvider provider, IPWDataConsumer consumer);

        /// <summary>
        /// Registers a consumer that shall receive a call with a slice in case a provider signals that data is available
        /// </summary>
        /// <param name="consumer">Consumer that uses averaging data slicing</param>
        void RegisterConsumer(IPWDataConsumer consumer);

        /// <summary>
        /// Unregisters a data consumer or data provider of this averager
        /// </summary>
        /// <param name="consumer">consumer to unregister</param>
        void UnregisterConsumer(IPWDataConsumer consumer);
    }
}
