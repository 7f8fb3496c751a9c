using Perception.Data.Core.Interfaces;

namespace Perception.DataSrc.Core.Processing.pimpl
{
    /// <summary>
    /// Walks the samples of the buffers that a fetcher hands out, one sample at a time.
    /// </summary>
    public class InternalBufferProcessor
    {
        private readonly ISampleBufferFetcher _fetcher;
        private double[] _values;
        private double _startTime;
        private double _interval;
        private int _index;

        public InternalBufferProcessor(ISampleBufferFetcher fetcher)
        {
            _fetcher = fetcher;
        }

        public ProcessingResult Result { get; private set; }

        public double Value { get; private set; }

        public double Time { get; private set; }

        /// <summary>Steps to the next sample, fetching buffers as needed; false at the end of the data.</summary>
        public bool MoveNext()
        {
            while (_values == null || _index >= _values.Length)
            {
                if (_fetcher == null || Result != ProcessingResult.NoError)
                    return false;
                Result = _fetcher.FetchNext(out _values, out _startTime, out _interval);
                _index = 0;
                if (Result != ProcessingResult.NoError)
                    return false;
            }
            Value = _values[_index];
            Time = _startTime + _index * _interval;
            _index++;
            return true;
        }
    }
}
