namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// A channel of a loaded recorder: name, units, its voltage norms (sample to value scaling and
    /// display range) and its samples per sweep.
    /// </summary>
    public abstract class DataChannel
    {
        private readonly DataVNorms m_VNorms = new DataVNorms();

        protected DataChannel(DataRecorder Recorder)
        {
            this.Recorder = Recorder;
        }

        public DataRecorder Recorder { get; private set; }

        public string Name { get; set; }

        public string YUnits { get; set; }

        public virtual DataVNorms VNorms
        {
            get { return m_VNorms; }
        }

        protected void AddVNorm(DataVNorm Norm)
        {
            m_VNorms.Add(Norm);
        }

        /// <summary>
        /// Hands ResultCount samples from FirstSample (1 = first) of the sweep in Data, null when
        /// none can be read.
        /// </summary>
        public abstract void Waveform(DataSweep Sweep, int FirstSample, int ResultCount, out object Data);
    }
}
