namespace Perception.FFT.Averaging_Classes
{
    /// <summary>
    /// The bookkeeping of the averagers: frame count, frame limit, tracking; the subclasses
    /// combine each frame into the running result.
    /// </summary>
    public abstract class BaseFFTAverager : IBaseFFTAverager
    {
        private int maxFrameCount = 1;

        protected BaseFFTAverager(SpectrumType spectrumType)
        {
            SpectrumType = spectrumType;
            TrackingBehaviour = new SingleFrameTrackingBehaviour();
        }

        public SpectrumType SpectrumType { get; }

        public IAveragingTrackingBehaviour TrackingBehaviour { get; set; }

        public int MaxFrameCount
        {
            get => maxFrameCount;
            set => maxFrameCount = value < 1 ? 1 : value;
        }

        public int FrameCount { get; private set; }

        public bool IsResultReady => Result != null && TrackingBehaviour.IsResultReady(FrameCount, MaxFrameCount);

        public float[] Result { get; private set; }

        public bool AddFrame(float[] frame)
        {
            if (frame == null || (Result != null && Result.Length != frame.Length))
                return false;
            if (FrameCount >= MaxFrameCount && !TrackingBehaviour.ContinuesPastFrameCount)
                return false;

            if (Result == null)
                Result = new float[frame.Length];
            int count = FrameCount < MaxFrameCount ? FrameCount + 1 : MaxFrameCount;
            for (int i = 0; i < frame.Length; i++)
                Result[i] = Combine(Result[i], frame[i], count, FrameCount == 0);
            if (FrameCount < MaxFrameCount)
                FrameCount++;
            return true;
        }

        /// <summary>
        /// The new average of a line from the old one and the frame's value; count is the number
        /// of frames the new average weighs (1 for the first frame).
        /// </summary>
        protected abstract float Combine(float average, float value, int count, bool first);

        public void Reset()
        {
            Result = null;
            FrameCount = 0;
        }
    }
}
