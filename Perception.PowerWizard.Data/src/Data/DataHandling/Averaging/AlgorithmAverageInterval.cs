/*
 * Averages a signal over fixed time bins whose width is the settings' Interval. GetAvarageTimes
 * snaps the requested start and end down to multiples of that width, and AdjustTimes hands back
 * these snapped bounds so callers can align their ranges to whole bins. Both GetData overloads
 * fetch data for the snapped range and average it bin by bin, and signals flagged as formula
 * results come straight from the provider without averaging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DataHandling.Averaging
{
    internal class AlgorithmAverageInterval : AveragingAlgorithm
    {
        IPWAveragerSettings _settings;
        public AlgorithmAverageInterval(IPWAveragerSettings settings) 
        {
            _settings = settings;
        }

        public override void AdjustTimes(ref double startTime, ref double endTime)
        {
            double averagingTime;
            double averagerStart;
            double averagerEnd;
            GetAvarageTimes(startTime, endTime, out averagingTime, out averagerStart, out averagerEnd);
            startTime = averagerStart;
            endTime = averagerEnd;
        }

        public override void GetData(IPWDataProvider src, double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            if(src.SignalType.HasFlag(PWSignalType.FormulaResult)) // This is for masks.
            {
                src.GetData(startTime, endTime, average, out values, out xStep, out triggerTimes);
            }
            else
            {
                double averagingTime;
                double averagerStart;
                double averagerEnd;
                GetAvarageTimes(startTime, endTime, out averagingTime, out averagerStart, out averagerEnd);
                // The provider is asked for the snapped range rather than the requested one, so
                // output bins start on interval multiples.
                src.GetData(averagerStart, averagerEnd, average, out values, out xStep, out triggerTimes);

                if (values == null || values.Length==0)
                    return;

                // timeCounter moves forward by xStep for each sample, while averagerStart moves
                // one interval per bin: with Interval 0.1 and xStep 0.02 each bin takes about five
                // samples.
                double timeCounter = averagerStart;
                int averagerCount = 0;

                List<double> averagedData = new List<double>(values.Length);
                while (timeCounter < averagerEnd && averagerCount < values.Length)
                {
                    // The last bin is clipped at averagerEnd and may hold fewer samples.
                    double averagerTimeEnd = Math.Min(averagerStart + averagingTime, averagerEnd);
                    double valueSum = 0.0;
                    int avgCount = 0;
                    while (timeCounter < averagerTimeEnd && averagerCount < values.Length)
                    {
                        timeCounter += xStep;
                        valueSum += values[averagerCount];
                        averagerCount++;
                        avgCount++;
                    }

                    if(avgCount>0)
                        averagedData.Add(valueSum / avgCount);
                    averagerStart += averagingTime;
                }

                values = averagedData.ToArray();
                // The returned step is the bin width, with one averaged point per interval.
                xStep = averagingTime;
            }
        }


        public override void GetData(IPWDataProvider src, double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            if(src.SignalType.HasFlag(PWSignalType.FormulaResult)) // This is for masks.
            {
                src.GetData(startTime, endTime, out values, out times, out triggerTimes);
            }
            else
            {
                double averagingTime;
                double averagerStart;
                double averagerEnd;
                GetAvarageTimes(startTime, endTime, out averagingTime, out averagerStart, out averagerEnd);
                src.GetData(averagerStart, averagerEnd, out values, out times, out triggerTimes);

                if (values == null || values.Length==0)
                    return;

                List<double> averagedData = new List<double>(values.Length);
                List<double> averagedTimes = new List<double>(values.Length);
                int index = 0;
                // Make sure data is stepped over until it is after averagerStart
                for (; index < times.Length; ++index)
                {
                    // The scan treats times as ascending, so the loop below starts at the first
                    // sample inside the snapped range.
                    if (times[index] >= averagerStart)
                        break;
                }
                while (index < times.Length && times[index] < averagerEnd)
                {
                    // Bins are chosen by timestamp and clipped at averagerEnd, and each output
                    // time is the mean of the sample times in its bin, not the bin's start.
                    double maxTime = Math.Min(averagerStart + averagingTime, averagerEnd);
                    double sum = 0;
                    double timeSum = 0;
                    int count = 0;
                    while (index < times.Length && times[index] < maxTime && index < values.Length)
                    {
                        sum += values[index];
                        timeSum += times[index];
                        index++;
                        count++;
                    }
                    // An empty bin adds no point, but averagerStart still advances below, so later
                    // bins stay on interval multiples.
                    if (count > 0)
                    {
                        averagedData.Add(sum / count);
                        averagedTimes.Add(timeSum / count);
                    }
                    averagerStart += averagingTime;
                }

                values = averagedData.ToArray();
                times = averagedTimes.ToArray();
            }
        }

        private void GetAvarageTimes(double startTime, double endTime, out double averagingTime, out double averagerStart, out double averagerEnd)
        {
            averagingTime = _settings.Interval;
            // Adding a thousandth of an interval before flooring lets a time just below a boundary
            // land on it: with Interval 0.5, a start of 0.4998 gives 0.9996 + 0.001, which floors
            // to 1, so the start becomes 0.5 instead of 0.
            double startProtect = .001;
            averagerStart = Math.Floor(startTime / averagingTime + startProtect) * averagingTime;
            // The end also snaps down, so an end of 1.2 with Interval 0.5 becomes 1.0 and the
            // partial bin after it is not fetched.
            averagerEnd = Math.Floor(endTime / averagingTime + startProtect) * averagingTime;
        }
    }
}
