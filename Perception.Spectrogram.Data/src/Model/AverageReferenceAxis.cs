/*
 * Keeps, per time range, the truncated integer average of a data array, plus a running minimum and
 * maximum of every value added since the last Reset. Expand computes the value through Calculate,
 * stores it under its timestamp and widens the bounds. Reset seeds the bounds with extreme
 * sentinels, so the first Expand after it sets both bounds.
 */
using Perception.Core.Extensions;
using Perception.Interfaces.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
namespace Perception.Spectrogram.Data.Model
{
    public class AverageReferenceAxis : IReferenceAxis
    {
        private bool disposedValue;

        Dictionary<Tuple<double, double>, int> _collection = new Dictionary<Tuple<double, double>, int>();

        private double _max;
        private double _min;

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _collection.Clear();
                    _collection.Dispose();
                    _collection = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        Dictionary<Tuple<double, double>, int> IReferenceAxis.Collection => _collection;


        /// <summary>
        /// The mean is truncated toward zero, so {1, 2, 4} averages 2.33 and yields 2; an empty
        /// array makes Average throw.
        /// </summary>
        Func<double[], int> IReferenceAxis.Calculate { get; } = x => (int)x.Average();

        double IReferenceAxis.MaxValue => _max;

        double IReferenceAxis.MinValue => _min;

        int IReferenceAxis.Expand(double[] data, Tuple<double, double> timestamp)
        {
            var counts = ((IReferenceAxis)this).Calculate(data);

            // A repeated timestamp overwrites its entry, but the bounds still include the earlier
            // value.
            _collection[timestamp] = counts;
            _min = Math.Min(counts, _min);
            _max = Math.Max(counts, _max);

            return counts;
        }

        void IReferenceAxis.Reset()
        {
            _max = double.MinValue;
            _min = double.MaxValue ;
            _collection.Clear();
        }
    }
}
