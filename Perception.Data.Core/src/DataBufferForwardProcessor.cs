/*
 * Reads samples by forwarding each request to an InternalBufferProcessor built on the same fetcher
 * that the processor also exposes through ISamplesProcessor. GetNextSample advances that
 * processor, and SampleValue and SamplePosition read its current Value and Time. A processing
 * result is kept, and each assignment to it triggers a diagnostic check. Disposal releases the
 * fetcher when it implements IDisposable.
 */
using System;
using Perception.Core.Diagnostics;
using Perception.Data.Core.Interfaces;
using Perception.DataSrc.Core.Processing.pimpl;
namespace Perception.Data.Core.Processing
{
    public class DataBufferForwardProcessor : ISamplesProcessor, IDisposable
    {
        private ProcessingResult m_eError;
        private ISampleBufferFetcher _prefetcher;
        private InternalBufferProcessor _internalBufferProcessor;


        public DataBufferForwardProcessor(ISampleBufferFetcher prefetcher)
        {
            this._prefetcher = prefetcher;
            // The internal processor shares the fetcher held in _prefetcher, so both read from one
            // source.
            _internalBufferProcessor = new InternalBufferProcessor(prefetcher);
        }
        protected ProcessingResult Result
        {
            get { return m_eError; }
            // Every assignment, even NoError, runs OnBufferError.
            set {
                m_eError = value;
                OnBufferError();
            }
        }

        #region IDisposable Implementation

        ~DataBufferForwardProcessor()
        {
            Dispose(false);
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool IsDisposed { get; private set; }
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;

            if (disposing)
            {
                // The as-cast yields null for a fetcher that is not IDisposable, and using then
                // skips disposal; otherwise Dispose runs when the empty block ends.
                using (_prefetcher as IDisposable)
                {}
            }
            // Set on the finalizer path too, so any later call returns early.
            IsDisposed = true;
        }

        #endregion

        protected virtual void OnBufferError()
        {
            // The assert fails for any result other than NoError.
            DiagnosticsLogger.Assert(Result == ProcessingResult.NoError, string.Format(@"WavCalc.DataBufferForwardProcessor: Reading samples from buffer resulted in error {0}", Result));
        }
        
        #region Implementation of ISamplesProcessor

        ProcessingResult ISamplesProcessor.Result
        {
            get { return this.Result; }
        }

        ISampleBufferFetcher ISamplesProcessor.Fetcher
        {
            get { return _prefetcher; }
        }
        #endregion


        #region Implementation of InputDataSource

        public bool GetNextSample()
        {
              // SampleValue and SamplePosition read this same internal processor, so they follow
              // whatever this call advances to.
              return _internalBufferProcessor.MoveNext();
        }

        public double SampleValue
        {
            get
            { 
                return _internalBufferProcessor.Value;
            }
        }
       
        public double SamplePosition
        {
            get 
            {
                return _internalBufferProcessor.Time;
            }
        }
        #endregion

    }
}
