using Perception.MU.Calculations;
using Perception.SetpointData.Interfaces;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// MU analysis to pepform at each data point.
    /// This MUDataProvider checks all the ValueProviders for their MU and then calculates the MU.
    /// </summary>
    public interface IPWMUDataProvider : IPWDataProvider, IPWDataNotifier, IMeasurement_Uncertainty
    {
        /// <summary>
        /// Accepts points for the values to use for MU analysis.
        /// If there are no MU Value Providers the values provided to this function are considered the performance that will have the MU.
        /// </summary>
        /// <param name="values">The values to use for this analysis.</param>
        /// <param name="measurementUncertainty">The resulting measurement uncertainty.</param>
        /// <param name="errorMessage">Specifies an error message if one occurs.</param>
        /// <returns>True on successful measurement uncertainty, false if it has failed. Check errorMessage for messages.</returns>
        bool GetMeasurementUncertainty(ISetpoint values, out double measurementUncertainty, out string errorMessage);
        /// <summary>
        /// Gets the data provider for the performance being calculated.
        /// </summary>
        IPWDataProvider ValueProvider { get; }

        /// <summary>
        /// Indicates whether the final value of the measurement uncertainty should be expressed in relative or absolute form.
        /// </summary>
        bool RelativeMU { get; }
        /// <summary>
        /// Adds performance data, relative and absolute MU contributions, statistical and systematic error sources (both in relative form), as well as corresponding timing information to the MU data provider.
        /// </summary>
        /// <param name="value">The final performance value.</param>
        /// <param name="relative_MeasurementUncertainty">Relative MU of the performance.</param>
        /// <param name="absolute_MeasurementUncertainty">Absolute MU of the performance.</param>
        /// <param name="relative_Statistical_Error">Statistical random error of the performance.</param>
        /// <param name="relative_Systematic_Error">Systematic error of the performance.</param>
        /// <param name="time">Timestamp of the perfomance quantity.</param>
        /// <param name="triggerTime">The event trigger time of the performance.</param>
        void AddValue(double value, double relative_MeasurementUncertainty, double absolute_MeasurementUncertainty,
            double relative_Statistical_Error, double relative_Systematic_Error, double time, double triggerTime);
        /// <summary>
        /// Gets the MU data provider content.
        /// Represents one performance value, the relative and absolute MU contribution, the statistical and systematic random error way (both in relative form) and corresponding timing information within a certain time range.
        /// </summary>
        /// <param name="startTime">The acquisition start time.</param>
        /// <param name="endTime">The acquisition end time.</param>
        /// <param name="values">All performance values in the specified time range.</param>
        /// <param name="RelativeMeasurementUncertaintyData">All relative MUs of the performance values in the specified time range.</param>
        /// <param name="AbsoluteMeasurementUncertaintyData">All absolute MUs of the performance values in the specified time range.</param>
        /// <param name="RelativeStatisticalErrorData">All relative statistical errors of the performance values in the specified time range.</param>
        /// <param name="RelativeSystematicErrorData">All relative systematic errors of the performance values in the specified time range.</param>
        /// <param name="times">All timestamps of the performance quantity values in the specified time range.</param>
        /// <param name="triggerTimes">All event trigger times of the performance quantity values in the specified time range.</param>
        void GetMeasurementUncertaintyData(double startTime, double endTime, out double[] values, out double[] RelativeMeasurementUncertaintyData,
            out double[] AbsoluteMeasurementUncertaintyData, out double[] RelativeStatisticalErrorData, out double[] RelativeSystematicErrorData, out double[] times, out double[] triggerTimes);
    }
}
