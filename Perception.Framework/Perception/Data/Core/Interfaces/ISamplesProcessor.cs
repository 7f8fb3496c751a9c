namespace Perception.Data.Core.Interfaces
{
    /// <summary>Outcome of reading samples from a buffer.</summary>
    public enum ProcessingResult
    {
        NoError,
        EndOfData,
        ReadError,
    }

    /// <summary>Hands out the sample buffers of a data source, one after the other.</summary>
    public interface ISampleBufferFetcher
    {
        /// <summary>
        /// Fetches the next buffer: its sample values, the time of its first sample and the time between
        /// samples. Returns EndOfData when no buffer is left.
        /// </summary>
        ProcessingResult FetchNext(out double[] values, out double startTime, out double interval);
    }

    /// <summary>A processor that walks the samples of a fetcher.</summary>
    public interface ISamplesProcessor
    {
        ProcessingResult Result { get; }
        ISampleBufferFetcher Fetcher { get; }
    }
}
