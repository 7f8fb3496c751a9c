using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for a data provider class. The data provider may either be data averaged by the averager or
    /// original raw data data (or a filtered variant thereof).
    /// 
    /// Each provider should inherit this interface.
    /// </summary>
    public interface IPWDataProvider : IPWDataNotifier
    {
        /// <summary>
        /// Short name that identifies the provider. This is usually the name the user gives it.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// ID of the provider. That should be a unique name, that uniquely identifies the provider.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// An additional name that should be displayed in a group above the provider
        /// </summary>
        string GroupName { get; set; }

        /// <summary>
        /// Get data over the specified time interval. If averaged data is requested, one would provide averaged data over the interval [startTime, endTime].
        /// The function needs to provide data that was raised within the DataAdded event as available.
        /// 
        /// One needs to provide <see cref="Units"/> with the values.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="average">True if the data should bee averaged data over the complete time interval.</param>
        /// <param name="values">The returned values</param>
        /// <param name="xStep">The step interval, irrelevant for average</param>
        /// <param name="triggerTimes">The trigger times, irrelevant for average</param>
        void GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes);

        /// <summary>
        /// Get all raw data over the specified time interval. One may not apply averaging. 
        /// The function needs to provide data that was raised within the DataAdded event as available.
        /// 
        /// One needs to provide <see cref="Units"/> with the values.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        ///  <param name="times">The times relative to startTime</param>
        /// <param name="values">The returned values</param>
        /// <param name="triggerTimes">The trigger times at which the data was sampled, relative to startTime.
        /// May return null</param>
        void GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes);

        /// <summary>
        /// Get the x-step of the returned data, if the data was returned for the given interval. If no data is available, return 0.
        /// This call should be equal to the xStep returned by GetData(startTime, endTime). The xStep can only change over time
        /// if the events are different that shall be processed, e.g change in sample rate of the data provider.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        double GetXStep(double startTime, double endTime);

        /// <summary>
        /// Flag that indicates whether the provider is enabled or not
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Data type that determines how the returned data from GetData shall be interpreted in terms of visualization and other things. The data type is used
        /// f.ex. for displayings signal types in the cycle viewer.
        /// </summary>
        PWDataType DataType { get; }

        /// <summary>
        /// Signal type that determines how values are to be treated in addition to data type (e.g. pulse signals shall be floored to integers, even when a hold filter)
        /// is applied to a pulse.
        /// </summary>
        PWSignalType SignalType { get; }


        /// <summary>
        /// Color of the data provider
        /// </summary>
        Color Color { get; }

        /// <summary>
        /// Units in which the data is provided in the <see cref="IPWDataProvider.GetData"/> call.
        /// 
        /// The units determine e.g. which analyses may be done on this data (e.g. frequency spectrum analysis is only allowed if the units are in [s]).
        /// </summary>
        string Units { get; }

        /// <summary>
        /// Display format of the returned values in a cycle result
        /// </summary>
        string NumberFormatting { get; set; }

        /// <summary>
        /// The location to display data from in a cycle result field by default
        /// </summary>
        double DisplayFrom { get; }

        /// <summary>
        /// The location to display data to in a cycle result field by default
        /// </summary>
        double DisplayTo { get; }

        /// <summary>
        /// Defines the relevance of the data provider for data slicing. If it is <see cref="PWSlicerRelevanceType.Ignored"/>, the provider
        /// is not participating in the dataslicer functionality at all and cannot be used for triggering. Any other setting allows selecting it 
        /// on UI as trigger source.
        /// </summary>
        PWSlicerRelevanceType SlicerRelevance { get; }

        /// <summary>
        /// Additional properties of the provider. Not all implementations may provide them.
        /// Used f.ex. when propagating additional data providers (as speed) through the test setup.
        /// </summary>
        DataProviderProperties Properties { get; set; }
    }
}
