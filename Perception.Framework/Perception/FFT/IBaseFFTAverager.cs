namespace Perception.FFT
{
    /// <summary>
    /// Averages spectra frame by frame.
    /// </summary>
    public interface IBaseFFTAverager
    {
        SpectrumType SpectrumType { get; }

        IAveragingTrackingBehaviour TrackingBehaviour { get; set; }

        /// <summary>
        /// The number of frames an average spans.
        /// </summary>
        int MaxFrameCount { get; set; }

        /// <summary>
        /// The frames averaged so far (at most MaxFrameCount unless the tracking goes on past it).
        /// </summary>
        int FrameCount { get; }

        /// <summary>
        /// True when the tracking behaviour shows the current average.
        /// </summary>
        bool IsResultReady { get; }

        /// <summary>
        /// The current average, null before the first frame.
        /// </summary>
        float[] Result { get; }

        /// <summary>
        /// Takes a frame in; false when the average is complete and takes no more frames, or the
        /// frame has another number of lines than the frames before it.
        /// </summary>
        bool AddFrame(float[] frame);

        void Reset();
    }
}
