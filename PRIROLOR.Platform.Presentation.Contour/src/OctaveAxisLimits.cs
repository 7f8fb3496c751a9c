/*
 * Maps octave-band data onto a normalized axis. One OctaveDataAxis holds the bands and answers
 * every value, index and tick query; it is built from fraction count, first band and band count,
 * or from a start and stop frequency. NormalizeValues gives each band two equal slots, so band
 * edges and centers land on exact fractions, while InverseNormalizedValues and GetTickmarks map
 * fractions back to band centers. AutoScale, SetRange and the Copy methods return new instances.
 * Fractions, first band and length go out to XML and are read back; when any is missing, the axis
 * stays null and queries give 0, NaN, -1 or false.
 */
using System;
using System.Collections.Generic;

namespace PRIROLOR.Platform.Presentation.Contour
{
    #region OctaveAxisLimits

    /// <summary>
    /// Octave axis limits.
    /// </summary>
    public class OctaveAxisLimits : AxisLimits
    {
        /// <summary>
        /// Null only when the XML constructor does not get all three band attributes; every member
        /// below checks for that case.
        /// </summary>
        private readonly OctaveDataAxis dataAxis;


        /// <summary>
        /// Takes a ready band axis, which lets AutoScale keep the axis OctaveDataAxis.Create
        /// returned; the public constructors build one with unit "Hz".
        /// </summary>
        private OctaveAxisLimits(OctaveDataAxis dataAxis, AxisLimitOrigin origin, object userObject, string postFix)
            : base(origin, userObject, postFix)
        {
            this.dataAxis = dataAxis;
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public OctaveAxisLimits(int numberOfOctaveFractions, int firstBand, int length, AxisLimitOrigin origin, object userObject, string postFix)
            : this(new OctaveDataAxis(numberOfOctaveFractions, firstBand, length, "Hz"), origin, userObject, postFix)
        {
        }


        public OctaveAxisLimits(int numberOfOctaveFractions, int firstBand, int length, AxisLimitOrigin origin, object userObject)
            : this(numberOfOctaveFractions, firstBand, length, origin, userObject, null)
        {
        }


        public OctaveAxisLimits(int numberOfOctaveFractions, int firstBand, int length)
            : this(numberOfOctaveFractions, firstBand, length, AxisLimitOrigin.Initial, null)
        {
        }


        public OctaveAxisLimits() : this(3, 13, 27)
        {
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public OctaveAxisLimits(int numberOfOctaveFractions, float start, float stop, AxisLimitOrigin origin, object userObject, string postFix)
            : this(new OctaveDataAxis(numberOfOctaveFractions, start, stop, "Hz"), origin, userObject, postFix)
        {
        }


        public OctaveAxisLimits(int numberOfOctaveFractions, float start, float stop, AxisLimitOrigin origin, object userObject)
            : this(numberOfOctaveFractions, start, stop, origin, userObject, null)
        {
        }


        public OctaveAxisLimits(int numberOfOctaveFractions, float start, float stop)
            : this(numberOfOctaveFractions, start, stop, AxisLimitOrigin.Initial, null)
        {
        }


        /// <summary>
        /// Create an instance from the attributes in an XML element.
        /// </summary>
        internal OctaveAxisLimits(IEnumerable<Attribute> attributes)
            : base(attributes)
        {
            var list = new AttributeCollection(attributes);

            int fractions;
            int firstband;
            int length;

            // The && chain stops at the first missing or unparsable attribute, so the axis is
            // built only when all three parse; otherwise dataAxis stays null.
            if (list.TryParse("fractions", out fractions) && list.TryParse("firstband", out firstband) && list.TryParse("length", out length) )
                dataAxis = new OctaveDataAxis(fractions, firstband, length, "Hz");
        }


        /// <summary>
        /// Axis type
        /// </summary>
        public override AxisType AxisType
        {
            get { return AxisType.Octave; }
        }


        /// <summary>
        /// This reads the fraction count through NumberOfOctaveFractions, like the accessors below it.
        /// </summary>
        public OctaveAxisType OctaveAxisType
        {
            get
            {
                // Not sure why we have these invariants.
                switch (this.NumberOfOctaveFractions)
                {
                    case 1:
                        return OctaveAxisType.Oct1;
                    case 3:
                        return OctaveAxisType.Oct3;
                    case 12:
                        return OctaveAxisType.Oct12;
                    case 24:
                        return OctaveAxisType.Oct24;
                    // Any other count, including the 0 reported when there is no axis, maps to
                    // Unknown.
                    default:
                        return OctaveAxisType.Unknown;
                }
            }
        }


        /// <summary>
        /// Like FirstBand and Length below, this reports 0 when there is no axis, and these values
        /// feed the XML writer and the clone.
        /// </summary>
        public int NumberOfOctaveFractions
        {
            get { return dataAxis == null ? 0 : dataAxis.NumberOfOctaveFractions; }
        }


        public int FirstBand
        {
            get { return dataAxis == null ? 0 : dataAxis.FirstBand; }
        }


        public int Length
        {
            get { return dataAxis == null ? 0 : dataAxis.Length; }
        }


        public override float StartValue
        {
            get { return GetValueAt(0); }
        }

        public override float StopValue
        {
            get
            {
                // Sanity.
                if (dataAxis == null)
                    return float.NaN;

                // Sanity.
                if (dataAxis.Length <= 0)
                    return float.NaN;

                // Center of the last band; NaN when there is no axis or no bands, which avoids
                // asking for index -1.
                return GetValueAt(dataAxis.Length - 1);
            }
        }

        /// <summary>
        /// The index goes straight to GetCenterValue, so out-of-range indexes are handled by
        /// OctaveDataAxis.
        /// </summary>
        public override float GetValueAt(int index)
        {
            // Sanity.
            if (dataAxis == null)
                return float.NaN;

            // Get value.
            return dataAxis.GetCenterValue(index);
        }


        /// <summary>
        /// -1 means either no axis or, as NormalizeValues reads it, a value outside every band.
        /// </summary>
        public override int GetIndexOf(float val)
        {
            // Sanity.
            if (dataAxis == null)
                return -1;

            // Use the axis.
            return dataAxis.GetIndexOf(val);
        }


        /// <summary>
        /// Needs an axis with at least two bands and rewrites the array in place, one normalized
        /// position per value.
        /// </summary>
        public override bool NormalizeValues(float[] source, bool tickValues)
        {
            if (source == null)
                return false;

            // Sanity.
            if (dataAxis == null)
                return false;

            // Sanity.
            if (dataAxis.Length <= 1)
                return false;

            // Each band takes two slots of width 1/(2·Length): band i's lower edge maps to
            // 2i/space, its center to (2i+1)/space and its upper edge to (2i+2)/space. With 4
            // bands, space is 8 and band 1 gives 0.25, 0.375 and 0.5. Values farther than this
            // tolerance from an edge or center become NaN.
            double epsilon = 0.000000001;

            // Number of thingamejigs to place along the x-axis.
            var space = dataAxis.Length * 2;

            // Map values to the canvas coordinates
            for (var k = 0; k < source.Length; ++k)
            {
                // Get octave band index for current value a.
                var index = dataAxis.GetIndexOf(source[k]);

                // Sanity.
                if (-1 == index)
                {
                    // Nope, outside axis limits. to the left or to the right
                    source[k] = float.NaN;
                }
                else if (Math.Abs((double)source[k] - dataAxis.GetLowerValue(index)) < epsilon)
                {
                    // Yep. Left most line
                    source[k] = (index * 2) / (float)space;
                }
                else if (Math.Abs((double)source[k] - dataAxis.GetUpperValue(index)) < epsilon)
                {
                    // Yep. Right most line.
                    source[k] = ((index + 1) * 2) / (float)space;
                }
                else if (Math.Abs((double)source[k] - dataAxis.GetCenterValue(index)) < epsilon)
                {
                    //*** Yep, center line.
                    source[k] = ((index + 1) * 2 - 1) / (float)space;
                }
                else
                {
                    // Return NaN if we're within one of the bands.
                    source[k] = float.NaN;
                }
            }

            // Returns true even when every entry became NaN, so callers must look at the values.
            return true;
        }


        public override bool InverseNormalizedValues(float[] source)
        {
            // Sanity.
            if (source == null)
                return false;

            // Sanity.
            if (dataAxis == null)
                return false;

            // Sanity.
            var length = dataAxis.Length;
            if (length <= 0)
                return false;

            // Calculate de-normalized values.
            for (var k = 0; k < source.Length; ++k)
            {
                // Truncating source·Length picks a band: a center at (2i+1)/(2·Length) gives i+0.5
                // and returns band i, while band i's upper edge (i+1)/Length gives i+1 and returns
                // the next band's center. Fractions below 0, or at 1 and above, are clamped to the
                // first or last band.
                var idx = (int)(source[k] * length);
                if (idx < 0)
                    idx = 0;

                if (idx > (length - 1))
                    idx = (length - 1);

                source[k] = this.GetValueAt(idx);
            }

            return true;
        }


        public override float[] GetTickmarks(bool majorOnly)
        {
            // Five evenly spaced fractions are mapped to band centers; with 27 bands they land on
            // indexes 0, 6, 13, 20 and 26, where 1.0 is clamped from 27.
            float[] ticks = new float[] { 0.0f, 0.25f, 0.50f, 0.75f, 1.0f };
            if (InverseNormalizedValues(ticks))
                return ticks;

            // Reached only with no axis or no bands; StopValue is then NaN.
            return new float[] { this.StartValue, this.StopValue };
        }


        public override AxisLimits OnClone()
        {
            // Rebuilt from the band parameters rather than sharing dataAxis; the copy's origin is
            // Autoscale.
            return new OctaveAxisLimits(this.NumberOfOctaveFractions, this.FirstBand, this.Length, AxisLimitOrigin.Autoscale, this.UserObject, this.PostFix);
        }


        /// <summary>
        /// Make a copy of current instance.
        /// </summary>
        public override AxisLimits Copy(float newMax, AxisLimitOrigin origin)
        {
            // Built from a frequency range, from the center of the first band up to newMax, so
            // OctaveDataAxis recomputes the band set.
            return new OctaveAxisLimits(this.NumberOfOctaveFractions, this.StartValue, newMax, origin, this.UserObject, this.PostFix);
        }


        /// <summary>
        /// Make a copy of current instance.
        /// </summary>
        public override AxisLimits Copy(string postFix)
        {
            return new OctaveAxisLimits(this.NumberOfOctaveFractions, this.StartValue, this.StopValue, this.Origin, this.UserObject, postFix);
        }


        public override AxisLimits AutoScale(IGraphDataCollection dataCollection, bool useLevel)
        {
            // Null or empty data, and level scaling, keep the current limits.
            if (dataCollection == null)
                return this;

            if (dataCollection.IsEmpty)
                return this;

            if (useLevel)
                return this;

            // Starting at opposite infinities lets the first finite minimum and maximum replace
            // them; if none is seen, the check after the loop returns this.
            var minValue = float.PositiveInfinity;
            var maxValue = float.NegativeInfinity;

            foreach (var t in dataCollection)
            {
                if (t != null)
                {
                    float min = float.NaN;
                    float max = float.NaN;

                    var axis = t.Axis;
                    // Items without an axis are measured over an index axis of their length.
                    if (axis == null)
                        axis = new IndexDataAxis(t.Length);
                    min = axis.Minimum;
                    max = axis.Maximum;

                    // NaN and other non-numbers from an item are skipped instead of spoiling the
                    // range.
                    if (Extentions.IsNumber(min) && min < minValue)
                        minValue = min;

                    if (Extentions.IsNumber(max) && max > maxValue)
                        maxValue = max;
                }
            }

            // Sanity.
            if (float.IsInfinity(minValue) || float.IsInfinity(maxValue))
                return this;

            // Make nice the data axis that we're going to use for the new OctaveAxisLimits.
            minValue = ValidateValue(minValue);
            maxValue = ValidateValue(maxValue);

            // dataAxis is null after incomplete XML; the current limits are kept then.
            if (this.dataAxis == null)
                return this;

            // Keeps the current fraction count and lets OctaveDataAxis.Create choose bands for the
            // measured range; a null result keeps the current limits.
            var nice = OctaveDataAxis.Create(this.dataAxis.NumberOfOctaveFractions, minValue, maxValue);
            if (nice == null)
                return this;

            return new OctaveAxisLimits(nice, AxisLimitOrigin.Autoscale, this.UserObject, this.PostFix);
        }


        /// <summary>
        /// Set range of visible samples within the octave bands for a change in zoom.
        /// </summary>
        public override AxisLimits SetRange(float startValue, float stopValue)
        {
            // Zooming rebuilds the bands from the frequency range with the current fraction count
            // and marks the result Scroll.
            return new OctaveAxisLimits(this.NumberOfOctaveFractions, startValue, stopValue, AxisLimitOrigin.Scroll, this.UserObject, this.PostFix);
        }


        protected override void AttachXmlAttributes(IList<Attribute> list)
        {
            base.AttachXmlAttributes(list);
            // These names match those the XML constructor reads; with no axis, all three are
            // written as 0.
            list.Add(Attribute.Create("fractions", NumberOfOctaveFractions));
            list.Add(Attribute.Create("firstband", FirstBand));
            list.Add(Attribute.Create("length", Length));
        }
    }

    #endregion
}
