/*
 * Declares a serializable reference axis: a calculation from data to an index, a collection keyed
 * by double pairs, expansion, minimum and maximum values, and reset.
 */
using System;
using System.Collections.Generic;

namespace Perception.Interfaces.Components
{
    public interface IReferenceAxis : System.Runtime.Serialization.ISerializable
    {
        Func<double[], int> Calculate { get; }
        Dictionary<Tuple<double, double>, int> Collection { get; }
        int Expand(double[] data, Tuple<double, double> timestamp);
        double MaxValue { get; }
        double MinValue { get; }
        void Reset();
    }
}
