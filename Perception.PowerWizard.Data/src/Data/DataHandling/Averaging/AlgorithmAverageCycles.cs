/*
 * Averages runs of consecutive samples, with the run length taken from the settings' Samples
 * value. GetAvarageTimes supplies that count and leaves the range as requested, so AdjustTimes
 * changes nothing. Signals flagged as formula results come straight from the provider without
 * averaging. One GetData overload works on evenly spaced data and widens the step, and the other
 * works on timestamped data and returns each group's mean time with its mean value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DataHandling.Averaging
{
    internal class AlgorithmAverageCycles : AveragingAlgorithm
    {
        IPWAveragerSettings _settings;

        public AlgorithmAverageCycles(IPWAveragerSettings settings) 
        {
            _settings = settings;
        }

        public override void AdjustTimes(ref double startTime, ref double endTime)
        {
            double averagerStart;
            double averagerEnd;
            int numCycles;
            GetAvarageTimes(startTime, endTime, out numCycles, out averagerStart, out averagerEnd);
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
                double averagerStart;
                double averagerEnd;
                int numCycles;
                GetAvarageTimes(startTime, endTime, out numCycles, out averagerStart, out averagerEnd);
                src.GetData(averagerStart, averagerEnd, average, out values, out xStep, out triggerTimes);
                
                // Empty data, a zero count or a NaN step return the provider's raw output
                // unchanged, which also keeps the window width below from being zero or NaN.
                if (values == null || values.Length == 0 || numCycles == 0 || double.IsNaN(xStep))
                    return;

                // timeCounter moves forward by xStep for each sample it consumes, starting from
                // averagerStart, so the first returned sample is taken to lie at averagerStart.
                double timeCounter = averagerStart;
                int averagerCount = 0;
                // With xStep 0.01 and Samples 4 the window is 0.04 wide, so each window takes
                // about four samples and the returned step becomes 0.04.
                double averagingTime = xStep * numCycles;

                List<double> averagedData = new List<double>(values.Length);
                while (timeCounter < averagerEnd && averagerCount < values.Length)
                {
                    // The last window is clipped at averagerEnd, so it may hold fewer samples.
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

                    if (avgCount > 0)
                        averagedData.Add(valueSum / avgCount);
                    averagerStart += averagingTime;
                }

                values = averagedData.ToArray();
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
                double averagerStart;
                double averagerEnd;
                int numCycles;
                GetAvarageTimes(startTime, endTime, out numCycles, out averagerStart, out averagerEnd);
                src.GetData(averagerStart, averagerEnd, out values, out times, out triggerTimes);

                // Null or empty values, or a count of zero, return the provider's arrays
                // unchanged.
                if (values == null || values.Length == 0 || numCycles == 0)
                    return;

                List<double> averagedData = new List<double>(values.Length);
                List<double> averagedTimes = new List<double>(values.Length);

                int numTimes = times.Length;
                // Make sure start of data is after averagerStart
                int index = 0;
                for (; index < numTimes; ++index)
                {
                    if (times[index] >= averagerStart)
                        break;
                }

                // Make sure end of data is before averagerEnd
                int endIndex = numTimes-1;
                // Both scans treat times as ascending, so index and endIndex bound the samples
                // that lie inside the range.
                for (; endIndex >= 0; --endIndex)
                {
                    if (times[endIndex] < averagerEnd)
                        break;
                }
                while (index < numTimes && times[index] < averagerEnd)
                {
                    // Each group takes numCycles samples, or fewer when few remain up to endIndex:
                    // with Samples 3 and seven samples in range the groups hold 3, 3 and 1.
                    int numSamples = Math.Min((endIndex + 1) - index, numCycles);
                    double sum = 0;
                    double timeSum = 0;
                    int count = 0;
                    // index moves forward in the for header, so after a group it points at the
                    // next group's first sample; the values.Length bound covers a values array
                    // shorter than times.
                    for (int i = 0; index < numTimes && i < numSamples && index < values.Length; ++i, ++index)
                    {
                        sum += values[index];
                        timeSum += times[index];
                        count++;
                    }
                    if (count > 0)
                    {
                        averagedData.Add(sum / count);
                        averagedTimes.Add(timeSum / count);
                    }
                }

                values = averagedData.ToArray();
                times = averagedTimes.ToArray();
            }
        }

        private void GetAvarageTimes(double startTime, double endTime, out int cycleEvents, out double averagerStart, out double averagerEnd)
        {
            // Only the sample count comes from the settings, and start and end pass through
            // unchanged.
            cycleEvents = _settings.Samples;
            averagerStart = startTime;
            averagerEnd = endTime;
        }
    }
}
