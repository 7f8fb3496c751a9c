/*
 * Simplifies a one-dimensional signal with Ramer–Douglas–Peucker reduction, where each sample's x
 * coordinate is its array index and its y coordinate is its value. The public entry point creates
 * one RDPWorker per processor, and every worker holds the same input array. Each worker runs on
 * its own background thread, copies a slice into a private buffer and fills its own index list
 * through the recursive overload. After all threads are joined, the endpoint indices and every
 * worker's indices are concatenated and sorted, and then used to pick the values of the returned
 * array.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    /// <summary>
    /// One unit of reduction work for a single thread; it reads samples from start onward and
    /// leaves the indices it chooses in samplesToKeep.
    /// </summary>
    public class RDPWorker
    {
        public int start;
        public double Tolerance;
        public volatile float[] samples;

        public List<int> samplesToKeep;
        public unsafe void DoWork()
        {
            // Each worker buffers half the input length. It copies samples[start..length-1] to the
            // front of that buffer, so when start is at least length nothing is copied and the
            // buffer stays all zero.
            var length = samples.Length / 2;
            var pointArray = new float[length];
            fixed (float* pSam = samples)
            fixed (float* pArr = pointArray)
            {
                var pArrMoved = pArr;
                for (int i = start; i < length; i++)
                {
                    *pArrMoved++ = pSam[i];
                }
            }
            // The recursion covers the whole buffer, so the indices it adds are positions in
            // pointArray, not in samples.
            FilterUtils.DouglasPeuckerReduction(pointArray, 0, length - 1, Tolerance, ref samplesToKeep);
        }
    }
    class FilterUtils
    {
        public static unsafe float[] DouglasPeuckerReduction(float[] points, double Tolerance)
        {
            // Fewer than three points have no interior point to drop, so the same array instance
            // is returned unchanged.
            if (points == null || points.Length < 3)
                return points;
            var endSample = points.Length - 1;
            var startSample = 0;

            var samples = new List<int>();
            // The first and last indices are always kept; the recursion only ever adds interior
            // indices.
            samples.Add(startSample);
            samples.Add(endSample);
            // Integer division sets each worker's offset: 1000 points on 4 processors give 250, so
            // the workers start at 0, 250, 500 and 750. With more processors than points the
            // result is 0, and every worker starts at 0.
            int numSamplesPerThread = points.Length / Environment.ProcessorCount;

            List<RDPWorker> pWorkers = new List<RDPWorker>();
            List<Thread> workerThreads = new List<Thread>();

            for (int i = 0; i < Environment.ProcessorCount; i++)
            {
                
                RDPWorker worker = new RDPWorker();
                worker.samplesToKeep = new List<int>();
                worker.Tolerance = Tolerance;
                worker.start = numSamplesPerThread * i;
                worker.samples = points;

                pWorkers.Add(worker);
            }
            var watch = new Stopwatch();
            watch.Start();
            foreach(var pWorker in pWorkers)
            {
                var thread = new Thread(pWorker.DoWork);
                thread.IsBackground = true;
                workerThreads.Add(thread);
                thread.Start();
            }

            // Every thread must finish before its samplesToKeep is read below, because the lists
            // are filled without locking.
            foreach(var thread in workerThreads)
            {
                thread.Join();
            }
            watch.Stop();
            Console.WriteLine("Time = " + watch.ElapsedMilliseconds + " ms");
            workerThreads.Clear();
            workerThreads = null;
            foreach(var pWorker in pWorkers)
            {
                // Duplicates found by the workers are not removed, so the same value can appear
                // more than once in the output.
                samples = samples.Concat(pWorker.samplesToKeep).ToList();
            }
            pWorkers.Clear();
            pWorkers = null;
            var numSamples = samples.Count;
            var region = new float[numSamples];
            // Sorting puts the kept indices back in signal order, because each worker adds them in
            // recursion order.
            samples.Sort();
            fixed (float* pSam = points)
            fixed(float* pArr = region)
            {
                var pArrMoved = pArr;
                for(int i = 0; i < numSamples; i++)
                {
                    // Each index is used directly as a position in points, so index values from
                    // workers land at those positions in the input.
                    pArrMoved[i] = pSam[samples[i]];
                }
            }
            samples.Clear();
            samples = null;
            return region;
        }
        /// <summary>
        /// Recursive core that finds the interior point farthest from the chord between firstPoint
        /// and lastPoint. If that distance measure exceeds tolerance, it records the point and
        /// splits the range there.
        /// </summary>
        internal static unsafe void DouglasPeuckerReduction(float[] points,
                Int32 firstPoint, Int32 lastPoint, double tolerance, ref List<Int32> pointIndexsToKeep)
        {
            
            float maxDistance = 0;
            float dx, dy;
            float distance;
            float lineLength;
            float temp;
            float segmentLength = 0;
            int indexFarthest = 0;

            fixed (float* pX = points)
            {
                for (int i = firstPoint; i < lastPoint; i++)
                {
                    // find point with max distance from the segment
                    // see: http://mathworld.wolfram.com/TriangleArea.html
                    temp = 0.5f * ((lastPoint - i) * (pX[firstPoint] - pX[i]) - (firstPoint - i) * (pX[lastPoint] - pX[i]));
                    // temp is the signed triangle area of (first, p[first]), (i, p[i]) and (last,
                    // p[last]). For first=0, last=4, p0=p4=0 and p2=3,
                    // temp=0.5*(2*(-3)-(-2)*(-3))=-6, so dx=6.
                    dx = temp < 0f ? -temp : temp;
                    dy = firstPoint - lastPoint;
                    distance = pX[firstPoint] - pX[lastPoint];


                    segmentLength = (float)Math.Sqrt(dy * dy + distance * distance);
                    // Area divided by chord length is half the perpendicular distance. In the
                    // example the chord is 4 long, so the value is 1.5 for a point 3 away, and the
                    // tolerance is compared against that value.
                    lineLength = (float)(dx / segmentLength);

                    if (lineLength > maxDistance)
                    {
                        maxDistance = lineLength;
                        indexFarthest = i;
                    }
                }
            }
            // indexFarthest stays 0 when no point beats 0, and i==firstPoint always gives area 0.
            // This check therefore stops the recursion when nothing qualifies.
            if (maxDistance > tolerance && indexFarthest != 0)
            {
                //add that point
                pointIndexsToKeep.Add(indexFarthest);

                //Recursivly call to each line segment.
                DouglasPeuckerReduction(points, firstPoint, indexFarthest, tolerance, ref pointIndexsToKeep);
                // The two halves share indexFarthest as an endpoint and it is not added again. A
                // span with no interior point above tolerance adds nothing and ends that branch.
                DouglasPeuckerReduction(points, indexFarthest, lastPoint, tolerance, ref pointIndexsToKeep);

            }
        }
    }
}
