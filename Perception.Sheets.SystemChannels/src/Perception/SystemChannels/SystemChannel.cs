using System;

namespace Perception.SystemChannels
{
    /// <summary>
    /// A system channel fed by its owner through SetValue; each new value is handed on as ValueChanged.
    /// It starts with the value (and sample time) it is made with; its display range runs from 0 to that value.
    /// </summary>
    internal class SystemChannel : ISystemChannel
    {
        public SystemChannel(string category, string name, string units, double value, double sampleTime)
        {
            Category = category;
            Name = name;
            Units = units;
            Value = value;
            SampleTime = sampleTime;
            DisplayFrom = 0.0;
            DisplayTo = value;
        }

        public string Name { get; private set; }
        public string Units { get; private set; }
        public string Category { get; private set; }
        public double DisplayFrom { get; private set; }
        public double DisplayTo { get; private set; }
        public double Value { get; private set; }
        public double SampleTime { get; private set; }

        public event EventHandler<ValueEventArgs> ValueChanged;

        public void SetValue(double sampleTime, double value)
        {
            SampleTime = sampleTime;
            Value = value;
            EventHandler<ValueEventArgs> handler = ValueChanged;
            if (handler != null)
                handler(this, new ValueEventArgs(sampleTime, value));
        }
    }
}
