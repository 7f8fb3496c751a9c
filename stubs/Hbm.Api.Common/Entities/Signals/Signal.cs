// Stand-in for the vendor device API type Signal (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
using System.Collections.Generic;

namespace Hbm.Api.Common.Entities.Signals
{
    public class Signal
    {
        public Signal(string name, double sampleRate, Hbm.Api.Common.Enums.SynchronousMode synchronousMode)
        {
            Name = name;
            SampleRate = sampleRate;
            SynchronousMode = synchronousMode;
            PendingValues = new List<double>();
            PendingTimeStamps = new List<double>();
            ContinuousMeasurementValues = new MeasurementValues();
        }

        public string Name { get; set; }

        public string Unit { get; set; }

        public double SampleRate { get; set; }

        public Hbm.Api.Common.Enums.SynchronousMode SynchronousMode { get; set; }

        /// <summary>
        /// The values the device will send next: the test or start setting feeds them, a
        /// measurement's FillMeasurementValues hands them on.
        /// </summary>
        public List<double> PendingValues { get; private set; }

        /// <summary>
        /// Time stamps of asynchronous values, in seconds since the start; synchronous signals
        /// take theirs from the sample rate.
        /// </summary>
        public List<double> PendingTimeStamps { get; private set; }

        public MeasurementValues ContinuousMeasurementValues { get; private set; }
    }
}
