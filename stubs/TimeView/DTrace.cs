// Stand-in for the display engine's COM type library TimeView: DTrace, one trace of a display. Its
// name is the data pool name of the data source it shows.
namespace TimeView
{
    public class DTrace : IDTrace, DTraceProp
    {
        public DTrace(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>The data source the trace draws.</summary>
        public RecordingInterface.IDataSrc DataSrc { get; set; }

        public DTraceProp TraceProp { get { return this; } }

        ITraceProp IDTrace.TraceProp { get { return this; } }

        public string DataSourceName { get { return Name; } }

        public uint PrimaryColor { get; set; }

        /// <summary>Makes the trace the active one of its pane.</summary>
        public void Activate()
        {
            if (Pane != null)
                Pane.Traces.ActiveTrace = this;
        }

        public bool ShowZeroLine { get; set; }
        public bool FixedScale { get; set; }

        /// <summary>The Y range the trace keeps while FixedScale.</summary>
        public double FixedMinimum { get; set; }
        public double FixedMaximum { get; set; }
        public TraceScaleType ScaleType { get; set; }
        public DTrace ScaleTrace { get; set; }

        /// <summary>The pane the trace is drawn in.</summary>
        public DPane Pane { get; set; }

        /// <summary>Time of the trace's trigger on the display's time axis (all-traces review shows traces relative to it).</summary>
        public double TriggerTime { get; set; }

        /// <summary>The points the trace shows: equally spaced samples from StartTime.</summary>
        public double[] Samples { get; set; }
        public double StartTime { get; set; }
        public double SampleInterval { get; set; } = 1.0;

        public double TimeOf(int index)
        {
            return StartTime + index * SampleInterval;
        }

        /// <summary>The shown sample nearest to the time.</summary>
        public double ValueAt(double time)
        {
            if (Samples == null || Samples.Length == 0)
                return double.NaN;
            int index = (int)System.Math.Round((time - StartTime) / SampleInterval);
            return Samples[System.Math.Max(0, System.Math.Min(Samples.Length - 1, index))];
        }
    }
}
