/*
 * Base for the averaging strategies that AverageProvider delegates to. Each strategy reads from a
 * source provider in two GetData forms and can adjust a time range, and CreateAlgorithm maps
 * settings to a concrete strategy.
 */
using Perception.PowerWizard.Data.DataHandling.Averaging;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DataHandling
{
    abstract class AveragingAlgorithm
    {
        public abstract void GetData(IPWDataProvider src, double startTime, double endTime,
            bool average, out double[] values, out double xStep, out double[] triggerTimes);

        public abstract void GetData(IPWDataProvider src, double startTime, double endTime, 
            out double [] values, out double [] times, out double [] triggerTimes);

        public abstract void AdjustTimes(ref double startTime, ref double endTime);

        internal static AveragingAlgorithm CreateAlgorithm(IPWAveragerSettings settings)
        {
            // Null settings give no averaging rather than an error.
            if (settings is null)
            {
                return new AlgorithmNoAveraging();
            }

            switch (settings.Mode)
            {
                case PWAveragingMode.NoAverage:                    
                    return new AlgorithmNoAveraging();
                case PWAveragingMode.AverageInterval:
                    return new AlgorithmAverageInterval(settings);
                case PWAveragingMode.AverageCycles:
                    return new AlgorithmAverageCycles(settings);
                // Any other mode value also gets no averaging.
                default:
                    return new AlgorithmNoAveraging();
            }
        }
    }
}
