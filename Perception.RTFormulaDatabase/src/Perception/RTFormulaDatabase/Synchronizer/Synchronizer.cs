using System;
using System.Collections.Generic;
using System.Linq;
using Perception.DataSrc;
using RecordingInterface;
using Perception;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// The main job of the synchronizer is to take time slices and 
    /// a collection of subscriptions and fill in output variables.
    /// </summary>
    internal class Synchronizer : IDisposable
    {
        /// <summary>
        /// Acces to externally accessible shared resources.
        /// </summary>
        private IVariableStore m_VariableStore;
        /// <summary>
        /// Name of output block.
        /// </summary>
        private string m_BlockName;
        /// <summary>
        /// Path for locking output variables.
        /// </summary>
        private string m_DataSourceRootName;
        /// <summary>
        /// Map of output variables.
        /// </summary>
        private Dictionary<string, OutputVariableBase> m_OutputVariables = new Dictionary<string, OutputVariableBase>();

        public Synchronizer(string blockName, string dataSourceRootName, IVariableStore variableStore)
        {
            m_BlockName = blockName;
            m_DataSourceRootName = dataSourceRootName;
            m_VariableStore = variableStore;
        }

        ~Synchronizer()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finalizer path does nothing, because the variable store and the lock it uses
                // may already be gone.
                RemoveOutputVariables();
            }
        }

        /// <summary>
        /// Configure output variables for the block.
        /// </summary>
        /// <param name="inputs"></param>
        public void Configure(IEnumerable<Variable> inputs)
        {
            if (m_VariableStore == null)
                return;

            foreach (Variable input in inputs)
            {
                // Inputs are keyed by name. A repeated name, an empty name, or an input that
                // creates its own data source gets no output variable.
                if (m_OutputVariables.ContainsKey(input.Name) == false)
                {
                    var name = input.Name;
                    if (string.IsNullOrEmpty(name) == false)
                    {
                        if (input.CreateDataSource == false)
                        {
                            m_OutputVariables.Add(input.Name, 
                                m_VariableStore.CreateNumericalVariable(m_BlockName, name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The main function to process and write values to
        /// the output variables.
        /// </summary>
        /// <param name="section">
        /// Section of time to output.
        /// </param>
        /// <param name="data">
        /// Array of formulae that are the inputs.
        /// </param>
        /// The count of formulae should match the count of functions.
        /// <param name="averageValues"></param>
        public void Process(Section section, IEnumerable<InputData> data, bool averageValues)
        {
            double timeStamp = double.NaN;
            double startTime = double.NaN;

            // Establish the sample with which to timestamp the data
            // to ensure synchornicity across all data sources
            GetHighestAndLowestMatchingSampleTime(section, data, out timeStamp, out startTime);
            // With no common sample, the slice end becomes the timestamp. startTime stays NaN, so
            // averaging later yields NaN, because FindIndex(NaN) returns -1.
            if (double.IsNaN(timeStamp))
            {
                timeStamp = section != null ? section.End : double.NaN;
            }
            
            // The timestamp and the values are written under the shared variable lock, so that
            // GetOutput reads them as one consistent set.
            lock (VariableStore.VariableLockObject)
            {
                m_dValuesTimeStamp = timeStamp;

                // Give each output the values it requests.
                foreach (InputData input in data)
                {
                    if (input != null)
                    {
                        FillValue(input, m_OutputVariables, startTime, timeStamp, averageValues);
                    }
                }
            }
        }

        private double m_dValuesTimeStamp = double.NaN;

        internal void GetOutput(out double timeStamp, out List<double> values, out List<string> names)
        {
            timeStamp = double.NaN;
            values = new List<double>();
            names = new List<string>();

            lock (VariableStore.VariableLockObject)
            {
                timeStamp = m_dValuesTimeStamp;
                foreach (var item in m_OutputVariables)
                {
                    var outputData = item.Value as NumericalOutputVariable;
                    // Reading stops at the first output that is not numerical. The two lists stay
                    // parallel but hold only the entries before it.
                    if (outputData == null)
                    {
                        return;
                    }
                    values.Add(outputData.Value);
                    names.Add(item.Key);
                }
            }
        }

        /// <summary>
        /// Determine the highest and lowest sampling times
        /// for the available inputs within the provided section.
        /// </summary>
        /// <param name="section"></param>
        /// <param name="data"></param>
        /// <param name="dHighest"></param>
        /// <param name="dLowest"></param>
        ///
        internal bool GetHighestAndLowestMatchingSampleTime(Section section, IEnumerable<InputData> data, out double dHighest, out double dLowest)
        {
            dHighest = double.NaN;
            dLowest = double.NaN;

            if (section == null)
            {
                return false;
            }

            // Visit each Async Data Source
            foreach (InputData inputData in data)
            {
                if (inputData == null)
                {
                    continue;
                }

                var sampleData = inputData.SampleData;
                if (sampleData == null)
                {
                    continue;
                }

                if (sampleData.AsyncDataAvailable == false)
                {
                    continue;
                }

                var asyncData = sampleData.AsyncData;
                if (asyncData == null)
                {
                    continue;
                }

                if (asyncData.Count == 0)
                {
                    continue;
                }

                // The times are scanned as ascending, as FindIndex expects.
                var dTimes = asyncData.CopyTimes(0);

                // Get first index from end of sample times that is less than end of the section
                for (int i = dTimes.Length-1; i >= 0; i--)
                {
                    // dTime is the sample time of a sample in the current AsyncDataSegment
                    var dTime = dTimes[i];

                    // Move on if time is later than the end of the section
                    if (dTime > section.End)
                    {
                        continue;
                    }

                    // If index time is earlier the start of the section, then fail.
                    if (dTime < section.Start)
                    {
                        // Going backwards, a time before the section start means no later
                        // in-section time was shared by all inputs.
                        return false;
                    }

                    // Set the highest sample time only if the
                    // sample exists in all inputs map time of interest to
                    // an input value. Otherwise formulae will be run with
                    // missing inputs.
                    if (InputsContainsValueWithTime(data, dTime))
                    {
                        // For example, with section [1.0, 2.0], times 0.9, 1.0, 1.5, 2.0, 2.1, and
                        // a 1.0 that some input lacks: the highest is 2.0 and the lowest is 1.5.
                        dHighest = dTime;
                        break;
                    }
                }

                // Get first index from beginning of sample times that is geater than or equal to the start of the section
                for (int i = 0; i < dTimes.Length; i++)
                {
                    // dTimes is the sample time of a sample in the current AsyncDataSegment
                    var dTime = dTimes[i];

                    // Move on if time is earlier the the beginning of the section
                    if (dTime < section.Start)
                    {
                        continue;
                    }

                    // If index time is later than end of the section, then fail.
                    if (dTime > section.End)
                    {
                        return false;
                    }

                    // Set the lowest sample time only if the
                    // sample exists in all inputs map time of interest to
                    // an input value. Otherwise formulae will be run with
                    // missing inputs.
                    if (InputsContainsValueWithTime(data, dTime))
                    {
                        dLowest = dTime;
                        // True is returned only when a lowest time was found. dHighest may already
                        // be set even when false is returned.
                        return true;
                    }
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Do all inputs map time to value. Return true
        /// if this is the case. This is particularly important
        /// for formulae requiring many sampling input identifications.
        /// Such formulae will not evaluate.
        /// </summary>
        ///
        private bool InputsContainsValueWithTime( IEnumerable<InputData> data, double time )
        {
            foreach (InputData inputData in data)
            {
                if (inputData == null)
                {
                    continue;
                }

                var sampleData = inputData.SampleData;
                if (sampleData == null)
                {
                    continue;
                }

                if (sampleData.AsyncDataAvailable)
                {
                    var asyncData = sampleData.AsyncData;
                    if (asyncData == null)
                    {
                        continue;
                    }

                    if (asyncData.Count == 0)
                    {
                        continue;
                    }

                    var times = asyncData.CopyTimes(0);

                    // FindIndex also accepts a time between two samples. So this checks that the
                    // time lies within this input's sampled range, not that it matches a sample
                    // exactly.
                    int timeIndex = FindIndex(time, times);

                    if (timeIndex < 0)
                    {
                        return false;
                    }

                    continue;
                }
                else
                {
                    if (sampleData.DataAvailable)
                    {
                        var dataSegment = sampleData.Data;
                        // Inputs with only synchronous data fail only when their data ends before
                        // the time. If they have no data, they pass.
                        if (dataSegment != null && dataSegment.Count > 0 && dataSegment.Section.End < time)
                        {
                            return false;
                        }

                        continue;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Determine the highest sampling time available in all
        /// inputs.
        /// </summary>
        /// <param name="section"></param>
        /// <param name="data"></param>
        /// <param name="dHighest"></param>
        /// <param name="dLowest"></param>
        ///
        internal bool GetHighestAndLowestSampleTime(Section section, IEnumerable<InputData> data, out double dHighest, out double dLowest)
        {
            dHighest = double.NaN;
            dLowest = double.NaN;

            if (section == null)
            {
                return false;
            }

            // Visit each Async Data Source
            foreach (InputData inputData in data)
            {
                if (inputData == null)
                {
                    continue;
                }

                var sampleData = inputData.SampleData;
                if (sampleData == null)
                {
                    continue;
                }

                // Set the sample timestamp to be the lowest and highest common
                // timestamp across all inputs.
                if (sampleData.AsyncDataAvailable)
                {
                    var asyncData = sampleData.AsyncData;
                    if (asyncData == null)
                    {
                        continue;
                    }

                    if (asyncData.Count == 0)
                    {
                        continue;
                    }

                    // Get first index from end of sample times that is less than end of the section
                    var dTimes = asyncData.CopyTimes(0);
                    for (int i = dTimes.Length-1; i >= 0; i--)
                    {
                        // dTimes is the sample time of a sample in the current AsyncDataSegment
                        var dTime = dTimes[i];

                        // Move on if time is later the the end of the section
                        if ( dTime > section.End )
                        {
                            continue;
                        }

                        // If index time is earlier the the beginning of the section, then fail.
                        if ( dTime < section.Start )
                        {
                            return false;
                        }

                        // Set the highest sample time
                        // isnan is true if not yet set or this lesser time since set times are monotonically increasing
                        if ( double.IsNaN(dHighest) || dTime > dHighest )
                        {
                            dHighest = dTime;
                            break;
                        }                        
                    }

                    // Get first index from beginning of sample times that is geater than or equal to the start of the section
                    for (int i = 0; i < dTimes.Length; i++)
                    {
                        // dTime is the sample time of a sample in the current AsyncDataSegment
                        var dTime = dTimes[i];

                        // Move on if time is earlier the the beginning of the section
                        if (dTime < section.Start)
                        {
                            continue;
                        }

                        // If index time is later the the end of the section, then fail.
                        if (dTime > section.End)
                        {
                            return false;
                        }

                        // Set the lowest sample time
                        // isnan is true if not yet set or this greater time since set times are monotonically increasing
                        if (double.IsNaN(dLowest) || dTime < dLowest)
                        {
                            dLowest = dTime;
                            break;
                        }
                    }
                }
            }

            // This is also reached when no input has usable async data. In that case true is
            // returned with both times still NaN.
            return true;
        }

        /// <summary>
        /// Figure out what the value should be for a particular
        /// input, and write it to all relevant output variables.
        /// </summary>
        /// <param name="inputData">
        /// Input structure containing name and concrete data access object of an input.
        /// </param>
        /// <param name="outputs">
        /// Map of output variable names to output variables.
        /// </param>
        /// <param name="endTime">
        /// Timestamp for the values for all inputs
        /// </param>
        /// <param name="averageValues"></param>
        private void FillValue(InputData inputData, Dictionary<string, OutputVariableBase> outputs, double startTime, double endTime, bool averageValues)
        {
            try
            {
                if (inputData == null)
                {
                    return;
                }

                if (outputs == null)
                {
                    return;
                }

                if (outputs.ContainsKey(inputData.Name) == false)
                {
                    return;
                }

                if (!(outputs[inputData.Name] is NumericalOutputVariable outputVar))
                {
                    return;
                }

                SampleData sampleData = inputData.SampleData;

                if (sampleData == null)
                {
                    return;
                }

                // Y Unit: Set the units of the output value from the units in the input value
                outputVar.YUnit = sampleData.YUnit;

                if (sampleData.AsyncDataAvailable)
                {
                    AsyncDataSegment asyncDataSegment = sampleData.AsyncData;
                    if (asyncDataSegment != null && asyncDataSegment.Count > 0)
                    {
                        if (averageValues)
                        {
                            var sampleTimes = asyncDataSegment.CopyTimes(0);
                            // FindIndex returns an exact match or the sample before. With times
                            // 0.0, 0.1, 0.2, 0.3, a start of 0.1 and an end of 0.3 give indices 1
                            // to 3, so three samples are averaged.
                            var endIndex = FindIndex(endTime, sampleTimes);
                            var startIndex = FindIndex(startTime, sampleTimes);

                            // Both lookups are evaluated here. Either one failing, including the
                            // NaN startTime fallback, makes the output NaN.
                            if ((startIndex < 0) | (endIndex < 0))
                            {
                                outputVar.Value = double.NaN;
                            }
                            else
                            {
                                var numSamples = endIndex - startIndex + 1;

                                var samples = asyncDataSegment.CopySamples(startIndex, numSamples);
                                
                                outputVar.Value = samples.Average();
                            }


                        }
                        else
                        {
                            var sampleTimes = asyncDataSegment.CopyTimes(0);
                            // Without averaging, the sample at the timestamp, or the last one
                            // before it, is taken.
                            var index = FindIndex(endTime, sampleTimes);

                            if (index < 0)
                            {
                                outputVar.Value = double.NaN;
                            }
                            else
                            {
                                outputVar.Value = asyncDataSegment.CopySamples(index, 1)[0];
                            }
                        }
                        // write the updated value into the appropriate outputVars entry
                        return;
                    }
                }
                // Inputs with no async data, or with an empty async segment, always output NaN,
                // even if synchronous data is present.
                outputVar.Value = double.NaN;
            }
            catch (Exception)
            {
                // swallow the exception     
            }
        }

        /// <summary>
        /// Find the index of the element in an array
        /// matching the provided time.
        /// </summary>
        /// <param name="time">the time that corresponds to sthe index we are trying to identify </param>
        /// <param name="times">the array of times that the time will be compared against </param>
        /// <returns>
        /// the index of the location in array times where time corresponds or returns the index of the element before
        /// where it should be placed. Returns -1 if time is less than the minimum time in times 
        /// </returns>
        private int FindIndex(double time, double[] times)
        {
            if (times == null)
            {
                return -1;
            }

            // A linear scan that relies on ascending times. With times {1, 2, 3}: 2 gives 1, 2.5
            // gives 1, 0.5 gives -1, 3.5 gives -1, and NaN gives -1, because every comparison with
            // NaN is false.
            for (int index = 0; index < times.Length; index++)
            {
                var dTime = times[index];
                if (dTime == time)
                {
                    return index;
                }
                if (dTime > time)
                {
                    return index - 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Remove all output variables from outside access.
        /// </summary>
        internal void RemoveOutputVariables()
        {
            lock (VariableStore.VariableLockObject)
            {
                // The timestamp is reset even when there is no store, so that GetOutput does not
                // report a stale time.
                m_dValuesTimeStamp = double.NaN;

                if (m_VariableStore == null)
                    return;

                foreach (var v in m_OutputVariables)
                {
                    m_VariableStore.Remove(v.Value);
                }
            }
        }

        internal void ClearOutputVariables()
        {
            lock (VariableStore.VariableLockObject)
            {
                m_dValuesTimeStamp = double.NaN;

                foreach (KeyValuePair<string, OutputVariableBase> kvp in m_OutputVariables)
                {
                    // The variables stay registered in the store. Only their contents are cleared.
                    kvp.Value.Clear();
                }
            }
        }
    }
}
