using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Perception.Core.Serialization;

namespace PRIROLOR.Platform.Presentation.Contour
{
    #region LogarithmicAxisLimits

    /// <summary>
    /// Axis limits for a logarithmic scale of values.
    /// 
    /// Max / 10^Decades = Min
    /// </summary>
    public class LogarithmicAxisLimits : AxisLimits, ISerializable
    {
        /// <summary>
        /// The serialization keys and the XML attribute names "max" and "dec" are two separate
        /// stored formats, so renaming either one breaks the reading of previously saved data.
        /// </summary>
        private const string c_MaxValue = "LogMaxValue";
        private const string c_NoOfDecades = "LogNoOfDecades";


        // Backing fields.
        private readonly float maxValue = float.NaN;
        /// <summary>
        /// NaN means "not set yet". StartValue, tick generation and scrolling all check for it and
        /// back off rather than produce numbers.
        /// </summary>
        private readonly float numberOfDecades = float.NaN;


        // Supporting XML deserialisation on localised computers.
        public LogarithmicAxisLimits()
        {
        }

        // Constructor used by the remoting framework for deserialisation.
        protected LogarithmicAxisLimits(SerializationInfo info, StreamingContext context)
        {
            // When a key is absent, the NaN field initialiser is passed in as the default, so an
            // incomplete stream still yields unset limits.
            maxValue = SerializationHelper.GetValue(info, c_MaxValue, maxValue);
            numberOfDecades = SerializationHelper.GetValue(info, c_NoOfDecades, numberOfDecades);
        }

        // The remoting framework calls this method.
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_MaxValue, maxValue);
            info.AddValue(c_NoOfDecades, numberOfDecades);
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public LogarithmicAxisLimits(float maxValue, float numberOfDecades, AxisLimitOrigin origin, object userObject, string postFix)
            : base(origin, userObject, postFix)
        {
            this.maxValue = maxValue;
            this.numberOfDecades = numberOfDecades;
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public LogarithmicAxisLimits(float maxValue, float numberOfDecades, AxisLimitOrigin origin, object userObject)
            : this(maxValue, numberOfDecades, origin, userObject, null)
        {
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public LogarithmicAxisLimits(float maxValue, float numberOfDecades, AxisLimitOrigin origin)
            : this(maxValue, numberOfDecades, origin, null)
        {
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public LogarithmicAxisLimits(float maxValue, float numberOfDecades)
            : this(maxValue, numberOfDecades, AxisLimitOrigin.Initial, null)
        {
        }


        /// <summary>
        /// Constructor used when empty axis limits are needed for autoscale.
        /// </summary>
        public LogarithmicAxisLimits(string postFix)
            : this(float.NaN, float.NaN, AxisLimitOrigin.Initial, null, postFix)
        {
        }


        /// <summary>
        /// Create an instance from the attributes in an XML element.
        /// </summary>
        internal LogarithmicAxisLimits(IEnumerable<Attribute> attributes)
            : base(attributes)
        {
            // Each attribute is applied only when it parses. Otherwise the field keeps NaN and the
            // instance behaves like the empty autoscale instance.
            var list = new AttributeCollection(attributes);

            float max;
            if (list.TryParse("max", out max))
                this.maxValue = max;

            float decades;
            if (list.TryParse("dec", out decades))
                this.numberOfDecades = decades;
        }


        /// <summary>
        /// Scroll builds its results through this method so that a subclass can return its own type
        /// while keeping UserObject and PostFix.
        /// </summary>
        protected virtual AxisLimits Create(float maxValue, float numberOfDecades, AxisLimitOrigin origin)
        {
            return new LogarithmicAxisLimits(maxValue, numberOfDecades, origin, this.UserObject, this.PostFix);
        }


        protected override void AttachXmlAttributes(IList<Attribute> list)
        {
            base.AttachXmlAttributes(list);
            list.Add(Attribute.Create("max", this.MaxValue));
            list.Add(Attribute.Create("dec", this.NumberOfDecades));
        }


        /// <summary>
        /// Maximum value of this implementation of axis limits.
        /// </summary>
        public float MaxValue
        {
            get { return this.maxValue; }
        }


        /// <summary>
        /// Number of decades 
        /// </summary>
        public float NumberOfDecades
        {
            get { return this.numberOfDecades; }
        }


        /// <summary>
        /// Property giving the axis type of this implementation of AxisLimits.
        /// </summary>
        public override AxisType AxisType
        {
            get { return AxisType.Logarithmic; }
        }


        /// <summary>
        /// Property containing the start value of this implementation of axis limits.
        /// </summary>
        public override float StartValue
        {
            // Min = Max / 10^Decades. For example, Max 1000 with 3 decades gives a start of 1.
            get
            {
                if (float.IsNaN(this.maxValue))
                    return float.NaN;

                if (float.IsNaN(this.numberOfDecades))
                    return float.NaN;

                // Return the offset for the start value of the axis limits.
                return this.maxValue / (float)Math.Pow(10, this.numberOfDecades);
            }
        }


        /// <summary>
        /// Property containing the stop value of this implementation of axis limits.
        /// </summary>
        public override float StopValue
        {
            get { return MaxValue; }
        }


        /// <summary>
        /// These bound the decades only when the lower bound is scrolled, and they set the smallest
        /// span an upper-bound scroll may leave. Autoscale applies its own cap of 10.
        /// </summary>
        private static float MinimumDecades = 1;
        private static float MaximumDecades = 10;


        /// <summary>
        /// Method returning the value of an index.
        /// 
        /// Normally these values are transformed with the NormalizeValues method here below.
        /// </summary>
        public override float GetValueAt(int index)
        {
            // Only indices 0 and 1 exist, because the axis is described by its two ends. Any other
            // index yields NaN.
            if (index < 0)
                return float.NaN;

            if (index == 0)
                return this.StartValue;

            if (index == 1)
                return this.StopValue;

            return float.NaN;
        }


        /// <summary>
        /// Axis limits and logarithmic scaling.
        /// </summary>
        public override bool NormalizeValues(float[] source, bool tickValues)
        {
            if (source == null)
                return false;

            return Normalize.ArrayLog(source, this.MaxValue, this.NumberOfDecades);
        }


        /// <summary>
        /// Inverse of the method above.
        /// </summary>
        public override bool InverseNormalizedValues(float[] source)
        {
            if (source == null)
                return false;

            return Normalize.InverseArrayLog(source, this.MaxValue, this.NumberOfDecades);
        }


        /// <summary>
        /// Scroll within the same range for a logarithmic scale.
        /// </summary>
        public override AxisLimits Scroll(ScrollOperation operation, AxisBound bounds)
        {
            switch (bounds)
            {
                case AxisBound.Upper:
                    {
                        var start = this.StartValue;
                        if (!start.IsNumber())
                            return this;

                        // The top end moves to the next nice log value up or down, while the start
                        // stays fixed.
                        var stop = Rounding.MakeNiceLog(this.MaxValue, operation == ScrollOperation.ScrollUp ? +1 : -1);
                        if (!stop.IsNumber())
                            return this;

                        // This keeps at least MinimumDecades between start and stop. For example,
                        // with start 1 the stop cannot go below 10.
                        stop = Math.Max(stop, this.StartValue * (float)Math.Pow(10, MinimumDecades));
                        // The decades are recomputed so the start value is preserved. For example,
                        // start 1 and stop 100 gives 2.
                        var decades = (float)Math.Log10(stop / start);
                        if (!decades.IsNumber())
                            return this;

                        return Create(stop, decades, AxisLimitOrigin.Scroll);
                    }
                case AxisBound.Middle:
                    {
                        // In the middle area the whole window shifts: the maximum moves and the
                        // span in decades is unchanged.
                        var max = Rounding.MakeNiceLog(this.MaxValue, operation == ScrollOperation.ScrollUp ? +1 : -1);
                        if (!max.IsNumber())
                            return this;

                        return Create(max, this.numberOfDecades, AxisLimitOrigin.Scroll);
                    }
                case AxisBound.Lower:
                    {
                        // In the lower area the maximum is kept, and the start moves by a factor
                        // of ten per step.
                        var decades = operation == ScrollOperation.ScrollUp ? this.NumberOfDecades + 1 : this.NumberOfDecades - 1;
                        if (!decades.IsNumber())
                            return this;

                        decades = (float)Math.Min(MaximumDecades, decades);
                        decades = (float)Math.Max(MinimumDecades, decades);

                        return Create(this.MaxValue, decades, AxisLimitOrigin.Scroll);
                    }
            }

            // This is reached only for an AxisBound value that no case handles.
            return null;
        }


        /// <summary>
        /// Set active range of log scale.
        /// </summary>
        public override AxisLimits SetRange(float startValue, float stopValue)
        {
            float decades;
            // When the range is unusable but the stop value is a number, the stop value is kept
            // and a default span of 4 decades is used.
            if (!GetDecades(startValue, stopValue, false, out decades))
            {
                if (!stopValue.IsNumber())
                    return this;
                else
                    decades = 4;
            }

            return new LogarithmicAxisLimits(stopValue, decades, AxisLimitOrigin.Scroll, this.UserObject, this.PostFix);
        }


        public override AxisLimits AutoScale(IGraphDataCollection dataCollection, bool useLevel)
        {
            RangeSingle temp;
            if (!GraphDataCollection.TryGetRange(dataCollection, useLevel, out temp))
                return this;

            var minValue = temp.Start;
            var maxValue = temp.Stop;
            // A log axis cannot show negative data, so the current limits are left as they are.
            if (maxValue < 0)
                return this;

            if (minValue < 0)
                return this;

            // The maximum is rounded to a nice linear value unless it is already nice. The decades
            // are then measured from that rounded maximum.
            var newMaxValue = Rounding.IsNice(maxValue) ? maxValue : Rounding.MakeNiceLin(maxValue, 1);

            float decades;
            if (!NiceDecades(minValue, newMaxValue, out decades))
                decades = 4;

            // The span is capped at 10 decades, so data reaching down to zero-like minima still
            // gives a readable axis.
            if (decades > 10)
                decades = 10;

            return new LogarithmicAxisLimits(newMaxValue, decades, AxisLimitOrigin.Autoscale, this.UserObject, this.PostFix);
        }


        /// <summary>
        /// This fails on NaN, infinity, a minimum of zero or less, or min &gt;= max. In that case
        /// decades stays NaN and callers substitute their own default.
        /// </summary>
        public static bool GetDecades(float min, float max,  bool rounded, out float decades)
        {
            decades = float.NaN;

            // Sanity.
            if (float.IsInfinity(min))
                return false;

            // Sanity.
            if (float.IsInfinity(max))
                return false;

            // Sanity.
            if (float.IsNaN(min))
                return false;

            // Sanity.
            if (float.IsNaN(max))
                return false;

            // Sanity.
            if (min <= 0)
                return false;

            // Sanity.
            if (max < 0)
                return false;

            // Sanity.
            if (min >= max)
                return false;

            // Get decades from limits.
            var temp = (float)Math.Log10(max / min);
            // When rounded, the value is ceiled, so 1000/2 gives 2.7 decades and becomes 3.
            decades = rounded ? (float)Math.Ceiling(temp) : temp;

            // To be nicer...
            if (rounded && temp < 0.5)
                decades = 0.5f;

            // A rounded span under half a decade is widened to 0.5 rather than ceiled to 1,
            // because the check uses the unrounded value.
            return true;
        }


        /// <summary>
        /// Obtain decades for plot.
        /// </summary>
        /// <returns>The decades.</returns>
        public static bool NiceDecades(float min, float max, out float decades)
        {
            return GetDecades(min, max, true, out decades);
        }


        /// <summary>
        /// This handles only the horizontal orientation. Any other orientation returns the limits
        /// unchanged.
        /// </summary>
        public override AxisLimits AutoScale(IPlotData plotData, AxisOrientation orientation)
        {
            if (plotData == null)
                return this;

            // Sanity.
            if (plotData.Original == null)
                return this;

            // Not to be handled here.
            if (orientation != AxisOrientation.Horizontal)
                return this;

            // This runs before GetMin and GetMax so that those read current cached extremes.
            plotData.ValidateMinMax();

            var minValue = plotData.Original.GetMin();
            if (float.IsNaN(minValue))
                return this;

            var maxValue = plotData.Original.GetMax();
            if (float.IsNaN(maxValue))
                return this;

            float decades;
            if (!NiceDecades(minValue, maxValue, out decades))
                decades = 1f;

            // The fallback here is 1 decade, which differs from the 4 used by the other autoscale
            // and by SetRange.
            return new LogarithmicAxisLimits(Rounding.MakeNiceLog(maxValue), decades, AxisLimitOrigin.Autoscale, this.UserObject, this.PostFix);
        }


        public override float[] GetTickmarks(bool majorOnly)
        {
            // Sanity.
            if (!this.maxValue.IsNumber())
                return null;

            // Log ticks need a positive maximum and a positive span. Otherwise null means no
            // ticks.
            if (this.maxValue <= 0)
                return null;

            // Sanity.
            if (!this.numberOfDecades.IsNumber())
                return null;

            if (this.numberOfDecades <= 0)
                return null;

            if (majorOnly)
            {
                // Do this one.
                float[] majors;
                if (!TickFactory.CreateLogarithmic(this.StartValue, this.StopValue, false, out majors))
                    return null;

                return majors;
            }
            else
            {
                // Do this one.
                float[] minors;
                if (!TickFactory.CreateLogarithmic(this.StartValue, this.StopValue, true, out minors))
                    return null;

                // Expand list and sort.
                var list = new List<float>(minors);
                // Each decade tick t gets minor ticks at 2t through 9t, keeping only those inside
                // the visible range.
                foreach (var t in minors)
                    for (int k = 2; k < 10; ++k)
                    {
                        var temp = (float)(k * t);

                        // Sanity.
                        if (temp >= this.StartValue && temp <= this.StopValue)
                            list.Add(temp);
                    }

                // Sort in increasing order.
                list.Sort((float a, float b) => a > b ? +1 : (a < b ? -1 : 0));

                // Prune for double entries.
                IEnumerable<float> iter = list.Distinct();

                // Return as array.
                return iter.ToArray();
            }
        }


        /// <summary>
        /// Property giving the number of scrollable areas in the current AxisLimits instance.
        /// </summary>
        public override int GetScrollAreaCount()
        {
            // The three areas correspond to the Upper, Middle and Lower cases handled by Scroll.
            return 3;
        }


        /// <summary>
        /// Clone to give deep copy.
        /// </summary>
        public override AxisLimits OnClone()
        {
            return new LogarithmicAxisLimits(this.maxValue, this.numberOfDecades, this.Origin, this.UserObject, this.PostFix);
        }


        /// <summary>
        /// Make a copy of current instance.
        /// </summary>
        public override AxisLimits Copy(float newMax, AxisLimitOrigin origin)
        {
            return new LogarithmicAxisLimits(newMax, this.NumberOfDecades, origin, this.UserObject, this.PostFix);
        }


        /// <summary>
        /// Make a copy of current instance.
        /// </summary>
        public override AxisLimits Copy(string postFix)
        {
            return new LogarithmicAxisLimits(this.StopValue, this.NumberOfDecades, this.Origin, this.UserObject, postFix);
        }


        /// <summary>
        /// Make concrete value nice for log scale.
        /// </summary>
        public override float MakeNice(float val, int inc)
        {
            return Rounding.MakeNiceLog(val, inc);
        }


        /// <summary>
        /// This is true only when the value is more than a factor of ten below holdValue. For
        /// example, hold 100 accepts 9 but not 10.
        /// </summary>
        public override bool ValidateScaleDown(float value, float holdValue)
        {
            // Sanity.
            if (!Extentions.IsNumber(value))
                return false;

            if (!Extentions.IsNumber(holdValue))
                return false;

            // Figure out if we have an interesting scale range for small numbers.
            return value < (holdValue / 10);
        }


        /// <summary>
        /// Comparing contents for equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as LogarithmicAxisLimits;
            if (other != null)
            {
                if (this == other)
                    return true;

                // UserObject is ignored when comparing. The hash uses only the two numeric fields,
                // which is consistent with this equality.
                if (other.MaxValue == this.MaxValue && other.NumberOfDecades == this.NumberOfDecades && other.Origin == this.Origin && other.PostFix == this.PostFix)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Return something unique for hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return maxValue.GetHashCode() ^ numberOfDecades.GetHashCode();
        }
    }

    #endregion
}
