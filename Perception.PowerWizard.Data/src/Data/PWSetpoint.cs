/*
 * Builds a setpoint, a snapshot of several signals at one trigger time, by reducing each named
 * signal's raw sample arrays to a single number. AddValue chooses a reduction through
 * GetValueAfterTrigger according to the averager mode, and AddLastValue takes the final sample.
 * Both keep the first value stored under a name and ignore later ones. The static helpers return
 * false and NaN instead of throwing on empty, mismatched or null input. They expect times to be
 * ascending and parallel to samples.
 */
using System;
using System.Collections.Generic;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;

namespace Perception.PowerWizard.Data
{
    public class PWSetpoint:Setpoint
    {
        public PWSetpoint(double time):base(time)
        {
        }
        
        /// <summary>
        /// Re-exposes the explicitly implemented ISetpoint members as public properties of the
        /// class.
        /// </summary>
        public double Time => ((ISetpoint)this).Time;

        public IReadOnlyList<ISetpointSingleValue> Values => ((ISetpoint)this).Values;
        
        internal void AddValue(string name,double[] samples,double[] times,string units,IPWAveragerSettings averagerSettings)
        {
            // A name already present means this signal was recorded for this trigger already, so
            // the first value wins; each signal therefore adds at most one value per setpoint,
            // which the collector relies on when counting values.
            ISetpointSingleValue value = ((ISetpoint)this)[name];

            if (value != null)
            {
                return;
            }
            
            double dataPointInTime;
            // The success flag is discarded; when no value can be computed the helpers leave NaN
            // in the out value, and that NaN is what gets stored.
            PWSetpoint.GetValueAfterTrigger(samples,times,this.Time, averagerSettings,out dataPointInTime);
            
            this.AddValue(name, dataPointInTime, units);
        }

        internal void AddLastValue(string name, double[] samples, string units)
        {
            ISetpointSingleValue value = ((ISetpoint)this)[name];

            if (value != null)
            {
                return;
            }

            double lastValue = PWSetpoint.GetLastValue(samples);
            
            this.AddValue(name, lastValue, units);
        }

        private static double GetLastValue(double[] samples)
        {
            double result = double.NaN;
            
            try
            {
                // Empty input gives NaN; a null array throws on Length, which is caught and also
                // gives NaN.
                if (samples.Length == 0)
                {
                    return result;
                }
                
                return samples[samples.Length - 1];
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// TimeInterval averages over a time window, CycleEvents averages a fixed number of
        /// samples, and any other mode takes the first sample at or after the trigger.
        /// </summary>
        internal static bool GetValueAfterTrigger(double[] samples,double[] times,double triggerTime,IPWAveragerSettings averagerSettings,out double value)
        {
            if (averagerSettings.Mode == PWAveragingMode.TimeInterval)
            {
                return PWSetpoint.GetAveragedValueAfterTriggerTillInterval(samples,times,triggerTime,averagerSettings.Interval,out value);
            }

            if (averagerSettings.Mode == PWAveragingMode.CycleEvents)
            {
                return PWSetpoint.GetAveragedValueAfterTriggerTillCycles(samples, times, triggerTime, averagerSettings.Samples, out value);
            }

            return PWSetpoint.GetFirstValueAfterTrigger(samples, times, triggerTime, out value);
        }

        private static bool GetAveragedValueAfterTriggerTillInterval(double[] samples, double[] times, double triggerTime, double averagingInterval, out double value)
        {
            double startTime = triggerTime;
            value = double.NaN;

            try
            {
                if (samples.Length == 0)
                {
                    return false;
                }

                if (times.Length == 0)
                {
                    return false;
                }

                if (samples.Length != times.Length)
                {
                    return false;
                }

                double endTime = startTime + averagingInterval;

                double total = 0.0d;
                int count = 0;

                for (int i = 0; i < times.Length; i++)
                {
                    double time = times[i];

                    // Samples are summed while their time lies in the closed window from the
                    // trigger to trigger plus interval.
                    if (time >= startTime && time <= endTime)
                    {
                        total += samples[i];
                        count++;
                    }

                    // A result is produced only once a sample at or past the window end is seen,
                    // so a window not yet fully covered by data returns false. Example: times 0,
                    // 1, 2, 3 with trigger 1 and interval 1.5 give end 2.5; the samples at 1 and 2
                    // are summed, and reaching 3 returns their mean.
                    if (time >= endTime)
                    {
                        // A gap in the data that skips the whole window leaves count at zero and
                        // the call fails.
                        if (count <= 0)
                        {
                            break;
                        }

                        value = total / count;
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool GetFirstValueAfterTrigger(double[] samples, double[] times, double triggerTime, out double value)
        {
            value = double.NaN;

            try
            {
                if (samples.Length == 0)
                {
                    return false;
                }

                if (times.Length == 0)
                {
                    return false;
                }

                if (samples.Length != times.Length)
                {
                    return false;
                }
                
                for (int i = 0; i < times.Length; i++)
                {
                    double time = times[i];

                    // Relies on ascending times: the first sample stamped at or after the trigger
                    // is taken.
                    if (time >= triggerTime)
                    {
                        value = samples[i];
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool GetAveragedValueAfterTriggerTillCycles(double[] samples, double[] times, double triggerTime, int cycleEvents, out double value)
        {
            double startTime = triggerTime;
            value = double.NaN;

            try
            {
                if (samples.Length == 0)
                {
                    return false;
                }

                if (times.Length == 0)
                {
                    return false;
                }

                if (samples.Length != times.Length)
                {
                    return false;
                }

                double total = 0.0d;
                int count = 0;
                int index = 0;
                
                // Stops at the first index whose time has reached the trigger.
                for (int i = 0; i < times.Length; i++)
                {
                    index = i;
                    double time = times[i];

                    if (time >= startTime)
                    {
                        break;
                    }
                }

                // Fails when fewer than cycleEvents samples remain from that index. Example: ten
                // samples, trigger index 3 and cycleEvents 4 average indexes 3 to 6; cycleEvents 8
                // would run to index 10 and returns false.
                if (index + cycleEvents > samples.Length)
                {
                    return false;
                }
                
                for (int i = index; i < index + cycleEvents; i++)
                {
                    double sample = samples[i];
                    
                    total += sample;
                    count++;
                }

                if (count == cycleEvents)
                {
                    value = total / count;
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
