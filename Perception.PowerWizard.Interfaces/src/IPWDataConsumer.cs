namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// This interface is used by data consumers (e.g. the Power Wizard)
    /// </summary>
    public interface IPWDataConsumer
    {
        /// <summary>
        /// Called by data providers thatthe consumer uses, when data for a certain time interval is available.
        /// This function indicates that the time interval given is verified to return only valid data (start and end are not included).
        /// </summary>
        /// <param name="start">Start time of the interval</param>
        /// <param name="end">End time of the interval</param>
        /// <param name="reason">reason for the data availability cause</param>
        /// <param name="firstMissingDataProvider">If not valid this shows which provider first found no data.</param>
        void DataAvailable(double start, double end, PWDataSliceReason reason, string firstMissingDataProvider);

        /// <summary>
        /// Called by providers that the consumer uses, when the providers start
        /// </summary>
        void Starting();

        /// <summary>
        /// Called by providers that the consumer uses, when the providers started
        /// </summary>
        void Started();

        /// <summary>
        /// Called by providers that the consumer uses, when the providers stop
        /// </summary>
        void Stopped();

        /// <summary>
        /// Output type of the consumer (dont care, providing, requesting). Type dont care ensures that 
        /// the Power Wizard does neither ask you to start outputting data nor wait for you to start outputting data.
        /// </summary>
        PWConsumerType ConsumerType { get; }
    }
}
