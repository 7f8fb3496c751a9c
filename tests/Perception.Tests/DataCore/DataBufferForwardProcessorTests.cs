/*
 * Tests DataBufferForwardProcessor over BufferFetcher, which hands out queued buffers at a 0.5
 * interval with start times that run on from buffer to buffer. The processor walks sample by
 * sample across buffers, gives each one a value and a position, and disposes its fetcher once.
 */
using System;
using System.Collections.Generic;
using Perception.Data.Core.Interfaces;
using Perception.Data.Core.Processing;
using Xunit;

namespace Perception.Tests.DataCore
{
    public class DataBufferForwardProcessorTests
    {
        private class BufferFetcher : ISampleBufferFetcher, IDisposable
        {
            private readonly Queue<double[]> _buffers = new Queue<double[]>();
            private double _startTime;
            public bool Disposed;

            public BufferFetcher(params double[][] buffers)
            {
                foreach (var buffer in buffers)
                    _buffers.Enqueue(buffer);
            }

            public ProcessingResult FetchNext(out double[] values, out double startTime, out double interval)
            {
                interval = 0.5;
                startTime = _startTime;
                // When the queue is empty, the fetcher returns null values and EndOfData.
                values = _buffers.Count > 0 ? _buffers.Dequeue() : null;
                if (values == null)
                    return ProcessingResult.EndOfData;
                // Trace: [1,2] starts at 0 and moves the next start to 1.0, the empty buffer
                // leaves it at 1.0, and [3] starts at 1.0.
                _startTime += values.Length * interval;
                return ProcessingResult.NoError;
            }

            public void Dispose() { Disposed = true; }
        }

        [Fact]
        public void WalksEverySampleAcrossBuffersWithItsTime()
        {
            // The empty middle buffer is skipped and leaves no gap in time.
            var fetcher = new BufferFetcher(new[] { 1.0, 2.0 }, new double[0], new[] { 3.0 });
            var processor = new DataBufferForwardProcessor(fetcher);
            var samples = new List<Tuple<double, double>>();
            while (processor.GetNextSample())
                samples.Add(Tuple.Create(processor.SampleValue, processor.SamplePosition));

            Assert.Equal(new[] { Tuple.Create(1.0, 0.0), Tuple.Create(2.0, 0.5), Tuple.Create(3.0, 1.0) }, samples);
            Assert.False(processor.GetNextSample());
            // Reaching the end of the data still leaves Result at NoError.
            Assert.Equal(ProcessingResult.NoError, ((ISamplesProcessor)processor).Result);
            Assert.Same(fetcher, ((ISamplesProcessor)processor).Fetcher);
        }

        [Fact]
        public void DisposeDisposesTheFetcherOnce()
        {
            var fetcher = new BufferFetcher();
            var processor = new DataBufferForwardProcessor(fetcher);
            ((IDisposable)processor).Dispose();
            Assert.True(fetcher.Disposed);
            Assert.True(processor.IsDisposed);
            // The flag is reset so that the second Dispose can show the fetcher is not disposed
            // again.
            fetcher.Disposed = false;
            ((IDisposable)processor).Dispose();
            Assert.False(fetcher.Disposed);
        }
    }
}
