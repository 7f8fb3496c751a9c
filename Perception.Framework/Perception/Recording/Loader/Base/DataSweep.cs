using RecordingInterface;

namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// A sweep of a loaded recorder: SampleCount samples from X0 (s) every XStep (s), with its
    /// trigger time and source.
    /// </summary>
    public class DataSweep
    {
        public DataSweep(double X0, double XStep, long SampleCount)
        {
            this.X0 = X0;
            this.XStep = XStep;
            this.SampleCount = SampleCount;
        }

        public double X0 { get; private set; }

        public double XStep { get; private set; }

        public long SampleCount { get; private set; }

        public double TriggerTime { get; private set; }

        public TriggerSourceInfo TriggerSource { get; private set; }

        public DataSourceSelect Source { get; internal set; }

        public void SetTriggerInfo(double TriggerTime, TriggerSourceInfo TriggerSource)
        {
            this.TriggerTime = TriggerTime;
            this.TriggerSource = TriggerSource;
        }
    }
}
