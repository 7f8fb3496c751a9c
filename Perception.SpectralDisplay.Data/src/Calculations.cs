/*
 * Converts between data values (frequency on the X axis, amplitude on the Y axis) and chart pixel
 * positions, on either linear or base-10 logarithmic axes. The instance form computes the axis
 * minimum and the pixels per unit once, for repeated conversions over a fixed range. The static
 * forms take the range on every call. Logarithmic axes take Log10 of the range and the value,
 * interpolate linearly, and convert back with a power of 10; amplitudes at or below zero are
 * treated as 0 in log space. Y positions are measured from the top, so a larger amplitude gives a
 * smaller position. Two rounding methods widen a range to tidy axis limits.
 */
using System;
using Perception.Interfaces;
using Perception.Interfaces.Components;
namespace Perception.SpectralDisplay.Data
{
    /// <summary>
    /// Constant portion of calculations for: percentage-axis-screen-resolution and bottom-left-corner-amplitude-frequency.
    /// </summary>
    internal class Calculations
    {
        /// <summary>
        /// Pixels per unit of frequency, measured in Log10 units on a logarithmic axis.
        /// </summary>
        private readonly double _horizontalScreenResolution;
        private readonly double _verticalScreenResolution;
        private readonly double _minFrequency;
        private readonly double _minAmplitude;
        private readonly SpectralDisplayXAxisStyle _scaleMethodX;
        private readonly SpectralDisplayYAxisStyle _scaleMethodY;
        private readonly double _width;
        private readonly double _height;

        /// <summary>
        /// On a linear axis of 0..1000 Hz with a width of 500, the horizontal resolution is 0.5
        /// px/Hz. On a logarithmic axis of 10..10000 Hz with a width of 300, the range becomes 1..4
        /// and the resolution is 100 px per decade.
        /// </summary>
        internal Calculations(double minFrequency, double maxFrequency, double minAmplitude, double maxAmplitude, 
                                    double width, double height, SpectralDisplayXAxisStyle eScaleMethodX, SpectralDisplayYAxisStyle eScaleMethodY)
        {
            _scaleMethodX = eScaleMethodX;
            _scaleMethodY = eScaleMethodY;
            _width = width;
            _height = height;

            if (_scaleMethodX == SpectralDisplayXAxisStyle.SDXASLogarithmic)
            {
                minFrequency = Math.Log10(minFrequency);
                maxFrequency = Math.Log10(maxFrequency);
            }
            if (_scaleMethodY == SpectralDisplayYAxisStyle.SDYASLogarithmic)
            {
                // An amplitude at or below zero has no logarithm, so it is placed at log value 0,
                // the same as an amplitude of 1.
                if (minAmplitude>0)
                   minAmplitude = Math.Log10(minAmplitude);
                else
                    minAmplitude = 0;

                if (maxAmplitude>0)
                    maxAmplitude = Math.Log10(maxAmplitude);
                else
                    maxAmplitude = 0;
            }

            _minFrequency = minFrequency;
            _minAmplitude = minAmplitude;

            _horizontalScreenResolution = width / (maxFrequency - _minFrequency);
            _verticalScreenResolution = height / (maxAmplitude - _minAmplitude);
        }
        #region ConvertFrequencyToPosition

        /// <summary>
        /// Converts frequency to raw chart screen position.
        /// </summary>
        /// <param name="frequency">frequency to be converted</param>
        /// <returns>resulting position</returns>
        internal double ConvertFrequencyToPosition(double frequency)
        {
            // NaN maps to position 0, the left edge, instead of propagating into the drawing code.
            if (double.IsNaN(frequency))
                return 0;

            if (_scaleMethodX == SpectralDisplayXAxisStyle.SDXASLogarithmic)
            {
                frequency = Math.Log10(frequency);
            }

            // Using the logarithmic example above, 100 Hz gives (2 − 1) × 100 = 100 px.
            return (frequency - _minFrequency) * _horizontalScreenResolution;
        }
        #endregion

        #region ConvertAmplitudeToPosition

        /// <summary>
        /// Converts amplitude to raw chart screen position.
        /// </summary>
        /// <param name="amplitude">amplitude to be converted</param>
        /// <returns>resulting position</returns>
        internal double ConvertAmplitudeToPosition(double amplitude)
        {
            if (double.IsNaN(amplitude))
                return 0;

            if (_scaleMethodY == SpectralDisplayYAxisStyle.SDYASLogarithmic)
            {
                //if amplitude is 0, we must not log that value.
                if (amplitude > 0)
                    amplitude = Math.Log10(amplitude);
                else
                    amplitude = 0;
            }

            // Subtracting from _height turns the offset from the bottom into a position from the
            // top. With amplitudes 0..100 and a height of 200, the resolution is 2, so an
            // amplitude of 25 gives an offset of 50 and a position of 150.
            double res = ((amplitude - _minAmplitude) * _verticalScreenResolution);
            return _height - res;
        }

        /// <summary>
        /// Clamps the fraction to 0..1 and interpolates between the (log) limits. On a logarithmic
        /// axis of 10..1000, 0.5 gives log 2, which is 100 Hz.
        /// </summary>
        internal static double ConvertPercentageToFrequency(double percentage, double minFrequency, double maxFrequency, SpectralDisplayXAxisStyle scaleMethod)
        {
            if (percentage > 1) percentage = 1;
            if (percentage < 0) percentage = 0;

            var minFreq = minFrequency;
            var maxFreq = maxFrequency;

            if (scaleMethod == SpectralDisplayXAxisStyle.SDXASLogarithmic)
            { minFreq = Math.Log10(minFreq); maxFreq = Math.Log10(maxFreq); }

            double dFrequency = minFreq + (maxFreq - minFreq) * percentage;

            if (scaleMethod == SpectralDisplayXAxisStyle.SDXASLogarithmic)
                dFrequency = Math.Pow(10, dFrequency);

            return dFrequency;
        }
        /// <summary>
        /// Measured from the top: 0 returns the maximum and 1 returns the minimum. On a linear axis
        /// of 0..100, 0.25 gives 75.
        /// </summary>
        internal static double ConvertPercentageToAmplitude(double percentage, double minAmplitude, double maxAmplitude, SpectralDisplayYAxisStyle ScaleMethod)
        {
            if (percentage > 1) percentage = 1;
            if (percentage < 0) percentage = 0;

            var minAmp = minAmplitude;
            var maxAmp = maxAmplitude;
            if (ScaleMethod == SpectralDisplayYAxisStyle.SDYASLogarithmic)
            {
                //if amplitude is 0, we must not log that value.
                if (minAmp > 0)
                    minAmp = Math.Log10(minAmp);
                else
                    minAmp = 0;
                //if amplitude is 0, we must not log that value.
                if (maxAmp > 0)
                    maxAmp = Math.Log10(maxAmp);
                else
                    maxAmp = 0;
            }

            double dAmplitude = maxAmp - (maxAmp - minAmp) * percentage;

            if (ScaleMethod == SpectralDisplayYAxisStyle.SDYASLogarithmic)
                dAmplitude = Math.Pow(10, dAmplitude);

            return dAmplitude;
        }
        #endregion

        #region ConvertPositionToFrequency
        /// <summary>
        /// Not clamped. A position outside 0..maximum gives a fraction outside 0..1.
        /// </summary>
        internal static double ConvertPositionToPercentage(double position, double maximum)
        {
             return position / maximum;
        }
        /// <summary>
        /// The inverse of the static ConvertFrequencyToPosition. On a linear axis of 0..1000 Hz
        /// with a width of 500, position 125 gives 250 Hz.
        /// </summary>
        internal static double ConvertPositionToFrequency(double position, double width, double minFrequency, double maxFrequency, SpectralDisplayXAxisStyle scaleMethod)
        {
            var minFreq = minFrequency;
            var maxFreq = maxFrequency;

            if (scaleMethod == SpectralDisplayXAxisStyle.SDXASLogarithmic)
            { minFreq = Math.Log10(minFreq); maxFreq = Math.Log10(maxFreq); }

            double dFrequency = minFreq + (maxFreq - minFreq) / width * position;

            if (scaleMethod == SpectralDisplayXAxisStyle.SDXASLogarithmic)
                dFrequency = Math.Pow(10, dFrequency);

            return dFrequency;
        }
        #endregion

        #region ConvertPositionToFrequencyYAxis
        /// <summary>
        /// Runs the axis in reverse: position 0 gives maxFrequency and position width gives
        /// minFrequency. It still takes the X-axis style enum to choose the scaling.
        /// </summary>
        internal static double ConvertPositionToFrequencyYAxis(double position, double width, double minFrequency, double maxFrequency, SpectralDisplayXAxisStyle scaleMethod)
        {
            var minFreq = minFrequency;
            var maxFreq = maxFrequency;

            if (scaleMethod == SpectralDisplayXAxisStyle.SDXASLogarithmic)
            { minFreq = Math.Log10(minFreq); maxFreq = Math.Log10(maxFreq); }

            double dFrequency = minFreq + (maxFreq - minFreq) / width * (width - position);

            if (scaleMethod == SpectralDisplayXAxisStyle.SDXASLogarithmic)
                dFrequency = Math.Pow(10, dFrequency);

            return dFrequency;
        }
        #endregion

        #region ConvertFrequencyToPositionYAxis
        /// <summary>
        /// The mirror image of ConvertFrequencyToPosition. On a linear axis of 0..1000 with a width
        /// of 500, 250 Hz gives 500 − 125 = 375. Unlike the amplitude methods, the logarithmic
        /// branch does not guard values at or below zero.
        /// </summary>
        internal static double ConvertFrequencyToPositionYAxis(double frequency, double minFrequency, double maxFrequency, SpectralDisplayXAxisStyle scaleMethod, double width)
        {
            if (double.IsNaN(frequency))
                return 0;

            var minFreq = minFrequency;
            var maxFreq = maxFrequency;
            var newFreq = frequency;

            if (scaleMethod == SpectralDisplayXAxisStyle.SDXASLogarithmic)
            { minFreq = Math.Log10(minFreq); maxFreq = Math.Log10(maxFreq); newFreq = Math.Log10(newFreq); }

            double frequencyDiff = (newFreq - minFreq) * (width / (maxFreq - minFreq));
            return width - frequencyDiff;
        }
        #endregion

        #region ConvertPositionToAmplitude
        /// <summary>
        /// The position is measured from the top. With amplitudes 0..100 and a height of 200,
        /// position 50 gives 0 + (100 / 200) × 150 = 75.
        /// </summary>
        internal static double ConvertPositionToAmplitude(double position, double height, double minAmplitude, double maxAmplitude, SpectralDisplayYAxisStyle scaleMethod)
        {
            var minAmp = minAmplitude;
            var maxAmp = maxAmplitude;

            if (scaleMethod == SpectralDisplayYAxisStyle.SDYASLogarithmic)
            {
                //if amplitude is 0, we must not log that value.
                if (minAmp > 0)
                    minAmp = Math.Log10(minAmp);
                else
                    minAmp = 0;
                //if amplitude is 0, we must not log that value.
                if (maxAmp > 0)
                    maxAmp = Math.Log10(maxAmp);
                else
                    maxAmp = 0;
            }

            double dAmplitude = minAmp + (maxAmp - minAmp) / height * (height - position);

            if (scaleMethod == SpectralDisplayYAxisStyle.SDYASLogarithmic)
                dAmplitude = Math.Pow(10, dAmplitude);
            return dAmplitude;
        }
        #endregion

        #region ConvertFrequencyToPosition Static

        /// <summary>
        /// Converts Hz to chart screen horizontal position.
        /// </summary>
        /// <param name="frequency">frequency to be converted</param>
        /// <returns>resulting position</returns>
        internal static double ConvertFrequencyToPosition(double frequency, double minFrequency, double maxFrequency, SpectralDisplayXAxisStyle scaleMethod, double width)
        {
            // The static counterpart of the instance method, recomputing the scale on each call.
            // On a linear axis of 0..1000 with a width of 500, 250 Hz gives 125.
            if (double.IsNaN(frequency))
                return 0;

            var minFreq = minFrequency;
            var maxFreq = maxFrequency;
            var newFreq = frequency;

            if (scaleMethod == SpectralDisplayXAxisStyle.SDXASLogarithmic)
            { minFreq = Math.Log10(minFreq); maxFreq = Math.Log10(maxFreq); newFreq = Math.Log10(newFreq); }

            double frequencyDiff = (newFreq - minFreq) * (width / (maxFreq - minFreq));
            return frequencyDiff;
        }
        #endregion

        #region ConvertAmplitudeToPosition Static

        /// <summary>
        /// Converts amplitude to raw chart screen position.
        /// </summary>
        /// <param name="amplitude">amplitude to be converted</param>
        /// <returns>resulting position</returns>
        internal static double ConvertAmplitudeToPosition(double amplitude, double minAmplitude, double maxAmplitude, double height, SpectralDisplayYAxisStyle scaleMethod)
        {
            if (double.IsNaN(amplitude))
                return 0;

            // Follows the same rules as the instance method: values at or below zero become log 0
            // on a logarithmic axis, and the result is measured from the top.
            var minAmp = minAmplitude;
            var maxAmp = maxAmplitude;
            var newAmp = amplitude;

            if (scaleMethod == SpectralDisplayYAxisStyle.SDYASLogarithmic)
            {
                //if amplitude is 0, we must not log that value.
                if (minAmp > 0)
                    minAmp = Math.Log10(minAmp);
                else
                    minAmp = 0;
                //if amplitude is 0, we must not log that value.
                if (maxAmp > 0)
                    maxAmp = Math.Log10(maxAmp);
                else
                    maxAmp = 0;
                //if amplitude is 0, we must not log that value.
                if (newAmp > 0)
                    newAmp = Math.Log10(newAmp);
                else
                    newAmp = 0;
            }

            double amplitudeDiff = (newAmp - minAmp) * (height / (maxAmp - minAmp));
            return height - amplitudeDiff;
        }
        #endregion

        #region CalculateScaleLimits

        /// <summary>
        /// Calculates logarithmic scale.
        /// </summary>
        public static void RoundLogarthmicScale(ref double dStart, ref double dEnd)
        {
            // Widens the range outward to whole decades. For example, 35..4200 becomes 10..10000.
            dStart = Math.Pow(10, Math.Floor(Math.Log10(dStart)));
            dEnd = Math.Pow(10, Math.Ceiling(Math.Log10(dEnd)));
        }

        /// <summary>
        /// Calculates linear scale limits with divisions: (maxRange-min) % (range/division) == 1
        /// </summary>
        /// <param name="dStart">Start range value.</param>
        /// <param name="dEnd">End range value.</param>
        /// <param name="nDiv">Divisions.</param>
        /// <param name="bFrequencyScaling">Indicates if frequency scaling should always start from zero.</param>
        public static void RoundLinearScale(ref double dStart, ref double dEnd, int nDiv, bool bFrequencyScaling)
        {
            // Tries at most five step sizes in the first pass before falling back to padding on
            // both sides.
            int nRanges = 5;
            double dRange = 0, dMin = 0, dMax = 0, dMove = 0;

            // Fewer than two divisions, or an empty or reversed range, leaves dStart and dEnd
            // unchanged.
            if (nDiv < 2)
                return;

            //First scaling: make the values aligned with scaling
            double dOrgRange = dEnd - dStart;
            double dTmpRange = dOrgRange / nDiv; //check the range required for each sector.
            if (dTmpRange <= 0)
                return;

            // Starts from the smallest multiple of the power of ten that covers one division. For
            // 3..97 with 4 divisions, each division needs 23.5, the magnitude is 10, and the
            // multiplier is ceil(2.35) = 3, giving a first step of 30.
            double dMag = Math.Floor(Math.Log10(dTmpRange));
            double dMs = Math.Pow(10, dMag); //check the magnitude from 1.
            double dMm = Math.Ceiling(dTmpRange / dMs); //how many times to use magnitude to represent the best resolution.

            long lMin;
            double dFractionStart = 0;
            double dFractionEnd = 1.0 * nDiv;
            double dExtra = 0;
            int i;
            for (i = 0; i < nRanges; i++)
            {
                dRange = dMs * dMm;
                // Snaps the start down to a multiple of the step and spans exactly nDiv steps.
                // Continuing the example, the minimum is 0 and the maximum is 120, which covers 97
                // with 23 to spare, so the loop stops.
                lMin = (long) Math.Floor((dStart - dRange * dFractionStart) / dRange);
                dMin = lMin * dRange + dFractionStart * dRange;
                dMax = dMin + (dFractionEnd - dFractionStart) * dRange;
                dExtra = dMax - dEnd;
                if (dExtra >= 0)
                    break;

                // If the range is not covered, the step grows by one unit of the magnitude, or by
                // ten units once the multiplier is above 9.5.
                dMm += dMm > 9.5 ? 10 : 1;
            }

            if (i < nRanges)
            {
                // Shifts the range by whole steps to roughly centre the spare space. In the
                // example, floor(23 / 60) = 0, so the result is 0..120. With frequency scaling,
                // the shift is limited to dMin, so the start can land on zero but not below it.
                dMove = dRange * Math.Floor(dExtra / (2 * dRange)); //move the chart left or right to show it in better alignment.
                if (bFrequencyScaling && dMin < dMove) //dont pass zero when required.
                    dMove = dMin;
                dStart = dMin - dMove;
                dEnd = dMax - dMove;
                return;
            }

            //Second scaling: nothing was aligned, only have the space in the middle match divisions, put unused space on both sides.
            dMm = Math.Ceiling(dTmpRange / dMs);
            dRange = dMs * dMm;
            dExtra = (dFractionEnd - dFractionStart) * dRange - (dEnd - dStart);
            dStart = dStart - dExtra / 2;
            dEnd = dEnd + dExtra / 2;

            // Slides the whole padded range right so that it starts exactly at 0, keeping its
            // width.
            if (bFrequencyScaling && dStart < 0) //dont pass zero when required.
            {
                double dMoveToLeftLimit = dStart;
                dStart = dStart - dMoveToLeftLimit;
                dEnd = dEnd - dMoveToLeftLimit;
            }
        }

        #endregion
    }
}
