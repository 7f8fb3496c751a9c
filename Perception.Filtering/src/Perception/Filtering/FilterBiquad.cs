/*
 * Runs a first- or second-order recursive filter over a sample array in place. It uses z-domain
 * coefficients that are either set directly or produced from continuous-time coefficients by the
 * bilinear transform in FilterBiquadHelper. ConvertCoefficients or SetZCoefficients must be called
 * before FilterData, which reads only the stored coefficient set. The static mirroring helpers
 * build padding arrays by reflecting samples through the first or last value, so the signal can be
 * continued past both ends before filtering. GetNumberofExtraPoints gives the padding length.
 */
using System;

namespace Perception.Filtering
{
    public class FilterBiquad : IDisposable
    {
        /// <summary>
        /// FilterData takes its order from the stored coefficients, not from this property or from
        /// SamplingFrequency.
        /// </summary>
        private int _filterOrder           = 2;
        private double _samplingFrequency = 20000.0f;

        /// <summary>
        /// Gets or sets the order of Filter
        /// </summary>
        public int FilterOrder
        {
            get { return _filterOrder; }
            set { _filterOrder = value; }
        }

        /// <summary>
        /// Gets or sets the sampling frequency
        /// </summary>
        public double SamplingFrequency
        {
            get { return _samplingFrequency; }
            set { _samplingFrequency = value; }
        }

        /// <summary>
        /// Active z-domain coefficients, replaced by SetZCoefficients and by each
        /// ConvertCoefficients call.
        /// </summary>
        private FilterCoeffs _coef_Zdomain;

        #region IDisposable Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public void Dispose()
        {
            // Only sets the disposed flag; the class holds nothing else to release.
            Dispose(true);
        }


        /// <summary>
        /// Overwrites samples with the filter output; arrays shorter than 4 are returned unchanged.
        /// </summary>
        public void FilterData(double[] samples)
        {
            int length = samples.Length;
            if (length < 4)
            {
                return;
            }

            // Input history is seeded with samples reflected through samples[0], as if the signal
            // ran backwards in time: for 1, 2, 4 this gives x1 = 2*1-2 = 0 and x2 = 2*1-4 = -2.
            double x0 = 0, x1 = samples[0] - (samples[1] - samples[0]), x2 = samples[0] - (samples[2] - samples[0]);
            // Output history starts at zero.
            double y0 = 0, y1 = 0, y2 = 0;

            if (_coef_Zdomain.order == 1)
            {
                for (int i = 0; i < length; i++)
                {
                    x0 = samples[i];
                    y0 = _coef_Zdomain.b0 * x0 + _coef_Zdomain.b1 * x1 - _coef_Zdomain.a1 * y1;
                    // The input is saved before samples[i] is overwritten on the next line.
                    x1 = samples[i];
                    samples[i] = y0;
                    y1 = y0;
                }
            }
            else if (_coef_Zdomain.order == 2)
            {
                for (int i = 0; i < length; i++)
                {
                    x0 = samples[i];
                    // a0 is not divided out, because every FilterBiquadHelper result sets it to 1.
                    y0 = _coef_Zdomain.b0 * x0 + _coef_Zdomain.b1 * x1 + _coef_Zdomain.b2 * x2 - _coef_Zdomain.a1 * y1 - _coef_Zdomain.a2 * y2;
                    x2 = x1;
                    x1 = samples[i];
                    samples[i] = y0;
                    y2 = y1;
                    y1 = y0;
                }
            }
            else
            {
                // Any other order, including 0 from biquad0, uses only b0 and a1; with biquad0's
                // a1 of 0 this just scales each sample by b0.
                for (int i = 0; i < length; i++)
                {
                    x0 = samples[i];
                    y0 = _coef_Zdomain.b0 * x0 - _coef_Zdomain.a1 * y1;
                    samples[i] = y0;
                    y1 = y0;
                }
            }
        }

        public void SetZCoefficients(FilterCoeffs coeffs)
        {
            _coef_Zdomain = coeffs;
        }

        /// <summary>
        /// Bilinear transformation.
        /// https://en.wikipedia.org/wiki/Bilinear_transform
        /// </summary>
        /// <param name="coeffs"></param>
        /// <returns></returns>
        public FilterCoeffs ConvertCoefficients(FilterCoeffs coeffs, double  k)
        {
            // Picks the highest nonzero degree, the same test as FilterBiquadHelper.GetOrder.
            // coeffs.a0 is not read, so the analog denominator is taken as 1 + a1 s + a2 s², with
            // k the warping factor.
            if (coeffs.a2 != 0 || coeffs.b2 != 0)
            {
                _coef_Zdomain = FilterBiquadHelper.biquad2(coeffs.a1, coeffs.a2, coeffs.b0, coeffs.b1, coeffs.b2, k);
            }
            else if (coeffs.a1 != 0 || coeffs.b1 != 0)
            {
                _coef_Zdomain = FilterBiquadHelper.biquad1(coeffs.a1, coeffs.b0, coeffs.b1, k);
            }
            else
            {
                _coef_Zdomain = FilterBiquadHelper.biquad0(coeffs.b0, k);
            }

            // The result also stays as the active coefficients, so FilterData uses it without a
            // separate SetZCoefficients call.
            return _coef_Zdomain;
        }

        public static int GetNumberofExtraPoints(int nrSamplesToFilter)
        {
            // The Max then Min pair gives 40000 for every input: 100 gives Max(50, 40000) = 40000,
            // then Min(40000, 40000) = 40000.
            int nrMirrorSamplesPerSide = Math.Max(nrSamplesToFilter / 2, 40000);
            nrMirrorSamplesPerSide = Math.Min(nrMirrorSamplesPerSide, 40000);

            return nrMirrorSamplesPerSide;
        }

        /// <summary>
        /// Fills aBeginSamples from its end backwards with 2*samples[0] minus samples[1],
        /// samples[2] and so on. With samples 5, 6, 8 and length 4 this gives 2, 2, 2, 4.
        /// </summary>
        public static void FillBeginSamplesArrayByMirroring(double[] aSamples,  double[] aBeginSamples)
        {

            int beginSampleMirrorLength = aBeginSamples.Length;
            int nrEdgeSamples = aSamples.Length;

            if(nrEdgeSamples > 0)
            {
                double edgeValue = aSamples[0];
                double previousSample = 0.0;
                for (int i = beginSampleMirrorLength - 1; i >= 0; i--)
                {
                    // Once the mirror would reach past the data, the last mirrored value is
                    // repeated.
                    if (beginSampleMirrorLength - i >= nrEdgeSamples)
                    {
                        aBeginSamples[i] = previousSample;

                    }
                    else
                    {
                        aBeginSamples[i] = 2.0 * edgeValue - aSamples[beginSampleMirrorLength - i];
                        // A NaN becomes the previous mirrored value, or 0 if none yet, so a NaN
                        // edge value turns the whole array into 0.
                        if (Double.IsNaN(aBeginSamples[i]))
                        {
                            aBeginSamples[i] = previousSample;
                        }
                        previousSample = aBeginSamples[i];
                    }
                }
            }
            else
            {
                for (int i = 0; i < beginSampleMirrorLength; i++)
                {
                    aBeginSamples[i] = 0.0;

                }
            }
        }

        /// <summary>
        /// Fills endSamples forward with twice the last sample minus the samples before it. With
        /// samples 8, 6, 5 and length 4 this gives 4, 2, 2, 2.
        /// </summary>
        public static void FillEndSamplesArrayByMirroring(double[] samples, double[] endSamples)
        {

            int endSamplesMirrorLength = endSamples.Length;
            int nrSamples = samples.Length;
            int i = 0;


            if (nrSamples > 0)
            {
                double edgeValue = samples[nrSamples - 1];

                // Take second to last sample in the case edgeValue is a nan
                if (Double.IsNaN(edgeValue) && nrSamples > 1)
                {
                    edgeValue = samples[nrSamples - 2];
                }

                double previousSample = edgeValue;
                // At most nrSamples - 1 points can be mirrored, since the edge sample itself is
                // not repeated.
                for (i = 0; i < endSamplesMirrorLength && i < nrSamples - 1; i++)
                {
                    double tmpSample = samples[nrSamples - i - 2];
                    if (!Double.IsNaN(tmpSample))
                    {
                        endSamples[i] = 2.0 * edgeValue - tmpSample;
                    }
                    else
                    {
                        // A NaN source sample repeats the previous value, which starts as the edge
                        // value.
                        endSamples[i] = previousSample;
                    }
                    previousSample = endSamples[i];
                }

                // Any remaining slots repeat the last mirrored value.
                if (i < endSamplesMirrorLength)
                {
                    for (; i < endSamplesMirrorLength; i++)
                    {
                        endSamples[i] = previousSample;
                    }
                }
            }
            else
            {
                // With no samples, the padding is all zeros.
                for (i = 0; i < endSamplesMirrorLength; i++)
                {
                    endSamples[i] = 0.0;
                }
            }
        }

        /// <summary>
        /// Repeat calls return at the flag check; isDisposing is not read.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
        }

        #endregion

        #region Data members
        private bool _disposed;
        #endregion
    }
}
