using System;
using System.Collections.Generic;
using System.Linq;
using Perception.RTFormulaDatabase.Synchronizer;
using Perception.Win32;

namespace Perception.ILO.APL
{
    /// <summary>
    /// A block that takes time slices of its inputs' subscriptions and fills one output variable per input
    /// with the inputs' values at the latest time they share. Create it on a subscription manager and a
    /// variable store, configure its inputs, connect them, start it and hand it each time slice.
    /// </summary>
    public abstract class SynchronizationBlock : ISynchronizationBlock, IDisposable
    {
        private readonly object m_Lock = new object();
        private ISubscriptionManager m_SubscriptionManager;
        private RTFormulaDatabase.Synchronizer.Synchronizer m_Synchronizer;
        private List<Variable> m_Variables = new List<Variable>();
        private readonly Dictionary<string, IMinMaxSubscription> m_Inputs = new Dictionary<string, IMinMaxSubscription>();
        private bool m_Started;

        protected SynchronizationBlock(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>Raised when the block waited in vain for data; the stand-alone block never waits.</summary>
        public event CalculateTimeOutEventHandler CalculateTimeOut;

        /// <summary>A configuration of the given inputs.</summary>
        public static ISynchronizationBlockConfiguration Dynamic(IEnumerable<Variable> variables)
        {
            return new DynamicConfiguration(variables);
        }

        public void Create(ISubscriptionManager subscriptionManager, IVariableStore variableStore)
        {
            m_SubscriptionManager = subscriptionManager;
            m_Synchronizer = new RTFormulaDatabase.Synchronizer.Synchronizer(Name, "Active." + Name, variableStore);
        }

        /// <summary>Makes the output variables of the inputs.</summary>
        public void Configure(ISynchronizationBlockConfiguration configuration)
        {
            m_Variables = configuration.Variables.ToList();
            m_Synchronizer?.Configure(m_Variables);
        }

        /// <summary>
        /// Subscribes to each input's data source in the block's group. An input whose source is not in the
        /// data pool stays unconnected (its output NaN); that of a required input is reported.
        /// </summary>
        public void ConnectInputs()
        {
            foreach (Variable variable in m_Variables)
            {
                if (m_Inputs.ContainsKey(variable.Name))
                    continue;
                try
                {
                    m_Inputs.Add(variable.Name, m_SubscriptionManager.SubscribeMinMax(variable.Name, Name, variable.Exclude));
                }
                catch (InputNotAvailableException)
                {
                    if (!variable.Optional)
                        percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("{0}: input {1} not available", Name, variable.Name));
                }
            }
        }

        /// <summary>Begins taking time slices, from cleared outputs.</summary>
        public void Start()
        {
            lock (m_Lock)
            {
                m_Synchronizer?.ClearOutputVariables();
                m_Started = true;
            }
        }

        /// <summary>Fills the outputs from the inputs' data of the section (null: no data, outputs NaN).</summary>
        public void Synchronize(Section section, bool averageValues)
        {
            lock (m_Lock)
            {
                if (!m_Started || m_Synchronizer == null)
                    return;
                var inputs = new List<InputData>();
                foreach (var input in m_Inputs)
                {
                    SampleData sampleData = null;
                    if (section != null)
                        sampleData = new SampleData(PoolUnit(input.Key), input.Value.Data(section), input.Value.DataWithTimes(section));
                    inputs.Add(new InputData(input.Key, sampleData));
                }
                m_Synchronizer.Process(section, inputs, averageValues);
            }
        }

        /// <summary>The time of the last values, the values and the names of their inputs, in configured order.</summary>
        public void GetSynchronizedOutput(out double timeStamp, out List<double> values, out List<string> names)
        {
            timeStamp = double.NaN;
            values = new List<double>();
            names = new List<string>();
            m_Synchronizer?.GetOutput(out timeStamp, out values, out names);
        }

        private static string PoolUnit(string sourceName)
        {
            using (var entry = DataSrc.Core.PoolEntryEx.GetPoolEntry(sourceName))
                return entry?.DataSource?.YUnit;
        }

        /// <summary>Disconnects the inputs and removes the outputs from the variable store.</summary>
        public void Dispose()
        {
            lock (m_Lock)
            {
                m_Started = false;
                foreach (IMinMaxSubscription subscription in m_Inputs.Values)
                    m_SubscriptionManager.Unregister(subscription);
                m_Inputs.Clear();
                m_Synchronizer?.Dispose();
                m_Synchronizer = null;
            }
        }

        private class DynamicConfiguration : ISynchronizationBlockConfiguration
        {
            public DynamicConfiguration(IEnumerable<Variable> variables)
            {
                Variables = variables.ToList();
            }

            public IEnumerable<Variable> Variables { get; private set; }
        }
    }
}
