// Stand-in for the vendor device API type DaqMeasurement (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
using System;
using System.Collections.Generic;
using System.Linq;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Enums;

namespace Hbm.Api.Common
{
    /// <summary>
    /// A measurement over the signals added to it. Each FillMeasurementValues hands the values
    /// the devices sent since the last call to the signals.
    /// </summary>
    public class DaqMeasurement : IDisposable
    {
        private static readonly DateTime s_Epoch2000 = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly List<Signal> m_signals = new List<Signal>();
        private readonly Dictionary<Signal, int> m_sampleCounts = new Dictionary<Signal, int>();
        private DateTime m_startTime;

        public bool IsPrepared { get; private set; }

        public bool IsDaqRunning { get; private set; }

        /// <summary>
        /// Seconds since 2000-01-01 UTC at which the acquisition started.
        /// </summary>
        public double StartTimeUtc { get; private set; }

        public double TotalTime
        {
            get { return IsDaqRunning ? (DateTime.UtcNow - m_startTime).TotalSeconds : 0.0; }
        }

        public void AddSignals(Device device, List<Signal> signals)
        {
            foreach (Signal signal in signals)
            {
                if (!device.AllChannels().Any(c => c.Signals.Contains(signal)))
                    throw new ArgumentException("Signal " + signal.Name + " is not on device " + device.GetUniqueID());
                if (!m_signals.Contains(signal))
                    m_signals.Add(signal);
            }
        }

        public void RemoveSignals(Device device, List<Signal> signals)
        {
            foreach (Signal signal in signals)
                m_signals.Remove(signal);
        }

        public void PrepareDaq(int bufferTimeout, int maxNumberOfConcurrentDaqThreads)
        {
            if (m_signals.Count == 0)
                throw new InvalidOperationException("No signals in the measurement");
            IsPrepared = true;
        }

        public void StartDaq(DataAcquisitionMode acquisitionMode, int syncTimeOut)
        {
            if (!IsPrepared)
                throw new InvalidOperationException("Measurement is not prepared");
            m_startTime = DateTime.UtcNow;
            StartTimeUtc = (m_startTime - s_Epoch2000).TotalSeconds;
            m_sampleCounts.Clear();
            IsDaqRunning = true;
        }

        public void StopDaq()
        {
            IsDaqRunning = false;
            IsPrepared = false;
        }

        /// <summary>
        /// Moves every signal's pending values into its measurement values. Synchronous values are
        /// stamped from the sample rate, counting on from the values already handed on.
        /// </summary>
        public void FillMeasurementValues()
        {
            if (!IsDaqRunning)
                return;
            foreach (Signal signal in m_signals)
            {
                double[] values;
                double[] stamps;
                lock (signal.PendingValues)
                {
                    values = signal.PendingValues.ToArray();
                    stamps = signal.PendingTimeStamps.ToArray();
                    signal.PendingValues.Clear();
                    signal.PendingTimeStamps.Clear();
                }
                int done;
                m_sampleCounts.TryGetValue(signal, out done);
                if (signal.SynchronousMode == SynchronousMode.Synchronous)
                    stamps = values.Select((v, i) => (done + i) / signal.SampleRate).ToArray();
                m_sampleCounts[signal] = done + values.Length;

                MeasurementValues mv = signal.ContinuousMeasurementValues;
                mv.Values = values;
                mv.Timestamps = stamps;
                mv.UpdatedValueCount = values.Length;
            }
        }

        public void Dispose()
        {
            StopDaq();
            m_signals.Clear();
        }
    }
}
