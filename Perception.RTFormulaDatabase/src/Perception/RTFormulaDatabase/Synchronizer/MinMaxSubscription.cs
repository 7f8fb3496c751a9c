/*
 * Wraps a pool-entry min/max subscription and turns the segments the base class returns for a
 * section into plotting data. Data requests each segment's min/max waveform halved in length,
 * flattens every two-row result into alternating values ordered along the trend, merges segments
 * that continue one another, and then folds the list into one DataSegment. DataWithTimes instead
 * requests full-resolution values with timestamps and builds AsyncDataSegments. Both paths look up
 * trigger times per segment through the base's time-marks source. The base class calls the create
 * and modify overrides, which subscribe or update the pool entry with the stored result count,
 * Interval and History.
 */
using Perception.DataSrc.Core;
using Perception.DataSrc.Core.Interfaces;
using Perception.Win32;
using RecordingInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    internal class MinMaxSubscription : SubscriptionBase, IMinMaxSubscription
    {
        /// <summary>
        /// Counts gaps found by Data over this object's lifetime; only incremented, it limits
        /// logging to the first nine gaps.
        /// </summary>
        private int _notContiguousLogs;
        /// <summary>
        /// Result count handed to SubscribeMinMax and ModifySubscription; the constructor replaces
        /// the initial 1000 with its argument.
        /// </summary>
        private int _numberOfResults = 1000;

        public MinMaxSubscription(PoolEntryEx pe, string groupName, double history, double lengthInSeconds, double interval, int numberOfResults)
            : base(pe, groupName, history, lengthInSeconds, interval)
        {
            _numberOfResults = numberOfResults;
        }

        /// <summary>
        /// Reports a reduction of 2 to the base class, the same factor GetData requests from each
        /// segment.
        /// </summary>
        protected override int ReductionFactor
        {
            get { return 2; } 
        }


        public IDataSegment Segment(Section section)
        {
            var segments = Segments(section); 
            return (segments != null && segments.Count > 0) ? segments[segments.Count] : null;
        }

        /// <summary>
        /// Returns null when disposed, when section is null or when no segment produced samples;
        /// unlike DataWithTimes it does not throw ObjectDisposedException.
        /// </summary>
        public DataSegment Data(Section section)
        {
            if (IsDisposed)
                return null;

            if (section == null)
                return null;
            var segments = Segments(section); 
            var data = GetData(segments);
            if (data.Count > 0)
            {
                // Several entries are folded into one, starting from the first entry's samples;
                // each later entry is appended only if it continues the combined section at the
                // combined step, otherwise it is left out.
                if (data.Count > 1)
                {
                    DataSegment combinedSegment = null;
                    foreach (var segment in data)
                    {
                        if (combinedSegment == null)
                            combinedSegment = new DataSegment(segment.Section.Start, segment.DisplayFrom, segment.DisplayTo, segment.CopySamples(0), segment.XStep, segment.Section.TriggerTimes);
                        else
                        {
                            if (combinedSegment.IsContinuous(segment.Section, combinedSegment.XStep))
                                combinedSegment.AddData(segment.Section.Start, segment.XStep, segment.DisplayFrom, segment.DisplayTo, segment.CopySamples(0), segment.Section.TriggerTimes);
                            else
                            {
                                _notContiguousLogs++;
                                // The counter is raised before the check, so gaps one to nine are
                                // logged and later ones are dropped silently.
                                if (_notContiguousLogs < 10)
                                    percLib32.PERC_LOG("eDrive", string.Format("SubscriptionFactory::Data --> not continuous, name={0}; combinedSegment={1}; segment={2}", Name, combinedSegment.Section, segment.Section), percLib32.PercLogCategory.PERCLOG_LEV1);
                            }
                        }
                    }
                    return combinedSegment;
                }
                // With exactly one entry it is returned unchanged.
                return data.Last();
            }

            return null;
        }

        /// <summary>
        /// Full-resolution path: throws when disposed, returns null for a null section or when
        /// nothing usable came back.
        /// </summary>
        public AsyncDataSegment DataWithTimes(Section section)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Source"); 

            if (section == null)
                return null;

            var segments = Segments(section);
            var data = GetDataWithTimes(segments);
            if (data.Count > 0)
            {
                // GetDataWithTimes already merges continuing segments, so more than one entry only
                // raises a warning; the last entry is returned and earlier ones are discarded.
                percLib32.PERC_ASSERT_WARNING(data.Count == 1, "");
                return data.Last();
            }
            return null;
        }


        /// <summary>
        /// Builds timestamped segments, appending each usable source segment to the last entry when
        /// it continues or replaces it and starting a new entry otherwise.
        /// </summary>
        private List<AsyncDataSegment> GetDataWithTimes(IDataSegments segments)
        {
            List<AsyncDataSegment> dataSegments = new List<AsyncDataSegment>();
            if (segments != null)
            {
                // Fetched once per call and reused for the trigger-time lookup of every segment.
                var timeMarksSrc = GetTimeMarksDS();
                foreach (IDataSegment segment in segments)
                {
                    if (null != segment)
                    {
                        double xFrom;
                        double xTo;
                        double xStep;
                        int numberOfSamples;
                        segment.XRange(out xFrom, out xTo, out xStep, out numberOfSamples);

                        // Segments that report no samples are skipped.
                        if (numberOfSamples >= 1)
                        {
                            object oDataArray = null;
                            object oTimeArray = null;
                            try
                            {
                                // Requests every sample from sample 1 with a reduction of 1, so
                                // values and times come back one-dimensional and of equal length.
                                segment.WaveformWithTimes(DataSourceResultType.DS_MIN_MAX, 1, numberOfSamples, 1, out oDataArray, out oTimeArray);
                            }
                            catch (COMException ex)
                            {
                                // Failures are only reported; the arrays stay null, so this
                                // segment is skipped below.
                                percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("MinMaxSubscription ComException: {0} {1:X} - requesting {2} samples", ex.Message, ex.ErrorCode, segment.NumberOfSamples));
                            }
                            catch (Exception ex)
                            {
                                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                            }

                            if (oDataArray != null && oTimeArray != null)
                            {
                                double[] dataValues = oDataArray as double[];
                                double[] timeValues = oTimeArray as double[];
                                // Both arrays must be double[] of the same length, otherwise the
                                // segment is ignored.
                                if (dataValues != null && timeValues != null && dataValues.Length == timeValues.Length)
                                {
                                    double viewRelativeFrom = 0.0, viewRelativeTo = 0.0;
                                    segment.DisplayRange(out viewRelativeFrom, out viewRelativeTo);

                                    double[] triggerTimes = SubscriptionBase.GetTriggerTimes(xFrom, xTo, timeMarksSrc);

                                    SegmentRelation rel = segment.RelationToPrevious;
                                    if(dataSegments.Count>0)
                                    {
                                        // A replaced-content or returned-start relation, or times
                                        // that follow on from the last entry, extend that entry;
                                        // the first usable segment always starts a new one.
                                        if (rel == SegmentRelation.SEG_REL_REPLACED_CONTENT || rel == SegmentRelation.SEG_REL_RETURNED_START ||  dataSegments.Last().IsContinuous(timeValues))
                                        {
                                            dataSegments.Last().AddData(viewRelativeFrom, viewRelativeTo, dataValues, timeValues, triggerTimes);
                                            continue;
                                        }
                                    }
                                    dataSegments.Add(
                                        new AsyncDataSegment(viewRelativeFrom,
                                            viewRelativeTo, dataValues, timeValues,
                                            triggerTimes));
                                }
                            }
                        }
                    }
                }
            }
            return dataSegments;
        }

        /// <summary>
        /// Builds reduced min/max segments: each source segment is halved in length, flattened and
        /// either appended to the last entry or added as a new one.
        /// </summary>
        private List<DataSegment> GetData(IDataSegments segments)
        {
            List<DataSegment> dataSegments = new List<DataSegment>();
            if (segments != null)
            {
                var timeMarksSrc = GetTimeMarksDS();
                foreach (IDataSegment segment in segments)
                {
                    if (null != segment)
                    {
                        double xFrom;
                        double xTo;
                        double xStep;
                        int numberOfSamples;
                        segment.XRange(out xFrom, out xTo, out xStep, out numberOfSamples);

                        if (numberOfSamples >= 1)
                        {
                            int numberOfSamplesToRequest = numberOfSamples;
                            int reduction = 2;

                            if (reduction > 1)
                            {
                                // Halves the count, rounding up: 7 samples give ((7 - 1) / 2) + 1
                                // = 4, and 8 samples give (7 / 2) + 1 = 4.
                                numberOfSamplesToRequest = ((numberOfSamplesToRequest - 1) / reduction) + 1;
                            }

                            object oDataArray = null;
                            try
                            {
                                // Expects a two-row array holding the min in the first row and the
                                // max in the second for each reduced point.
                                segment.Waveform(DataSourceResultType.DS_MIN_MAX, 1, numberOfSamplesToRequest, reduction, out oDataArray);
                            }
                            catch (COMException ex)
                            {
                                percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("MinMaxSubscription ComException: {0} {1:X} - requesting {2} samples", ex.Message, ex.ErrorCode, segment.NumberOfSamples));
                            }
                            catch (Exception ex)
                            {
                                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                            }

                            if (oDataArray != null)
                            {
                                double[,] dataValues = oDataArray as double[,];
                                if (dataValues != null)
                                {
                                    double viewRelativeFrom = 0.0, viewRelativeTo = 0.0;
                                    segment.DisplayRange(out viewRelativeFrom, out viewRelativeTo);

                                    double[] triggerTimes = SubscriptionBase.GetTriggerTimes(xFrom, xTo, timeMarksSrc);

                                    var oneD = ConvertToOneDimension(dataValues);

                                    SegmentRelation rel = segment.RelationToPrevious;
                                    // Flattening yields two values per column, so the X step
                                    // between consecutive values is half the segment's sample
                                    // interval, e.g. 0.01 becomes 0.005.
                                    double xStepFinal = segment.SampleInterval / 2.0;

                                    if (dataSegments.Count > 0)
                                    {
                                        // The Section is built without trigger times solely for
                                        // the continuity test; relations that replace content or
                                        // return to the start always append.
                                        if (rel == SegmentRelation.SEG_REL_REPLACED_CONTENT || rel == SegmentRelation.SEG_REL_RETURNED_START || dataSegments.Last().IsContinuous(new Section(xFrom, xTo, null), xStepFinal))
                                        {
                                            dataSegments.Last().AddData(xFrom, xStepFinal, viewRelativeFrom,
                                                    viewRelativeTo, oneD, triggerTimes);
                                            continue;
                                        }
                                    }
                                    dataSegments.Add(
                                        new DataSegment(xFrom, viewRelativeFrom,
                                            viewRelativeTo, oneD, xStepFinal,
                                            triggerTimes));
                                }
                            }
                        }
                    }
                }
            }
            return dataSegments;
        }

        /// <summary>
        /// Reads the first two rows as min and max per column and writes each column as a pair,
        /// ordered so the trace follows the trend: min first while rising, max first while falling.
        /// For columns (1,3),(4,6) the result is 1,3,4,6; for (5,8),(2,4) it is 8,5,4,2. A null
        /// input returns null.
        /// </summary>
        internal static double[] ConvertToOneDimension(double[,] twoDimension)
        {
            if (twoDimension == null)
                return null;

            var lb1 = twoDimension.GetLowerBound(0);
            var lb2 = twoDimension.GetLowerBound(1);
            var result = new double[twoDimension.GetLength(0) * twoDimension.GetLength(1)];
            double prevMin = double.NaN;
            double prevMax = double.NaN;
            bool ascending = true;
            for (int i = 0; i < twoDimension.GetLength(1); i++)
            {
                var min = twoDimension[lb1, lb2 + i];
                var max = twoDimension[lb1 + 1, lb2 + i];
                // At the first column, or after a NaN value, the direction is guessed from the
                // next column's min; a last column with no successor keeps its min before its max.
                if (double.IsNaN(prevMin) || double.IsNaN(prevMax))
                {
                    if (i + 1 < twoDimension.GetLength(1))
                    {
                        var min2 = twoDimension[lb1, lb2 + i + 1];
                        var max2 = twoDimension[lb1 + 1, lb2 + i + 1];
                        // E.g. (5,8) followed by (2,4): 2 is not above 5, so the pair is emitted
                        // as 8,5 and the direction is falling.
                        if (min2 > min)
                            ascending = true;
                        else
                        {
                            ascending = false;
                            var tmp = max;
                            max = min;
                            min = tmp;
                        }
                    }
                }
                else
                {
                    if (ascending)
                    {
                        // While rising, the pair stays min first only if it lies wholly at or
                        // above the previous pair; otherwise it is swapped and the direction turns
                        // falling.
                        if (!(min > prevMin && min >= prevMax))
                        {
                            double tmp = max;
                            max = min;
                            min = tmp;
                            ascending = false;
                        }
                    }
                    else
                    {
                        // After a swap prevMax holds the smaller value of the previous pair; a max
                        // below it keeps the descent, e.g. (2,4) after 8,5 gives 4,2.
                        if (max < prevMax)
                        {
                            var tmp = max;
                            max = min;
                            min = tmp;
                        }
                        else
                        {
                            // Otherwise the pair stays min first and the direction turns rising
                            // again.
                            ascending = true;
                        }
                    }
                }


                result[2 * i] = min;
                result[2 * i + 1] = max;
                // The previous pair is stored in emitted order, so after a swap prevMin holds the
                // larger value.
                prevMin = min;
                prevMax = max;
            }

            return result;
        }


        /// <summary>
        /// Only an existing min/max subscription is updated, with no triggering and the current
        /// result count, Interval and History; any other type is left untouched.
        /// </summary>
        protected override void ModifySubScriptionInternal(IPoolEntryEx subscription)
        {
            var oldMinMaxSubscription = subscription as IPoolEntryMinMaxSubscription;
            if (oldMinMaxSubscription != null)
                oldMinMaxSubscription.ModifySubscription(_numberOfResults, MonitorTriggerMode.TRIGGER_NONE, Interval, 0, History);
        }

        /// <summary>
        /// Creates the min/max subscription on the pool entry with no triggering, or returns null
        /// when there is no entry.
        /// </summary>
        protected override IPoolEntryEx CreateSubscriptionInternal(IPoolEntryEx poolEntry)
        {
            return poolEntry != null ? poolEntry.SubscribeMinMax(_numberOfResults, Interval, MonitorTriggerMode.TRIGGER_NONE, 0.0, History) : null;
        }
    }

}
