/*
 * Passes every data request straight to the source provider with no averaging, and leaves
 * requested time ranges as they are. CreateAlgorithm returns it for null settings, for NoAverage,
 * and for any mode it does not match.
 */
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DataHandling
{
    class AlgorithmNoAveraging : AveragingAlgorithm
    {
        /// <summary>
        /// Both bounds are left exactly as passed in.
        /// </summary>
        public override void AdjustTimes(ref double startTime, ref double endTime)
        {
        }

        public override void GetData(IPWDataProvider src, double startTime, double endTime, bool average, out double [] values, out double xStep, out double [] triggerTimes)
        {
            src.GetData(startTime, endTime, average, out values, out xStep, out triggerTimes);            
        }

        public override void GetData(IPWDataProvider src, double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {            
            src.GetData(startTime, endTime, out values, out times, out triggerTimes);
        }
    }
}
