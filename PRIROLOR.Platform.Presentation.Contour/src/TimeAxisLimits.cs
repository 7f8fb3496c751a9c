/*
 * Time axis built on the linear limits. Positions stay float seconds from the linear base, and
 * absStart anchors them to a DateTime so that GetFormattedTick prints clock times with tickFormat.
 * Create, SetRange and Copy(newMax) rebuild a two-point axis whose step is stop minus start, while
 * OnClone keeps the base start, step and length. The anchor and the format are written to XML as
 * "abs" and "format" and read back from there.
 */
using System;
using System.Collections.Generic;


namespace PRIROLOR.Platform.Presentation.Contour
{
    #region TimeAxisLimits

    /// <summary>
    /// This implementation has the sole intention of being easy to work with in a time series.
    /// </summary>
    public class TimeAxisLimits : LinearAxisLimits
    {
        /// <summary>
        /// Stays MinValue when built by the parameterless constructor, or from XML without "abs",
        /// so ticks then count from that date.
        /// </summary>
        private readonly DateTime absStart = DateTime.MinValue;
        /// <summary>
        /// Default pattern; the longer constructor and the XML "format" attribute replace it.
        /// </summary>
        protected readonly string tickFormat = "HH:mm:ss";


        // Constructor.
        public TimeAxisLimits(DateTime absStart, float start, float step, int length, AxisLimitOrigin origin, object userObject)
            : base(start, step, length, origin, userObject)
        {
            this.absStart = absStart;
        }


        // Constructor.
        public TimeAxisLimits(DateTime absStart, string tickFormat, float start, float step, int length, AxisLimitOrigin origin, object userObject)
            : this(absStart, start, step, length, origin, userObject)
        {
            this.tickFormat = tickFormat;
        }


        // Supporting XML deserialisation on localised computers.
        public TimeAxisLimits()
        {
        }


        internal TimeAxisLimits(IEnumerable<Attribute> attributes)
            : base(attributes)
        {
            var list = new AttributeCollection(attributes);

            DateTime absoluteStart;
            if (list.TryParse("abs", out absoluteStart))
                this.absStart = absoluteStart;

            string format;
            if (list.TryParse("format", out format))
                this.tickFormat = format;
        }


        public DateTime AbsoluteStart
        {
            get { return this.absStart; }
        }


        public string TickFormat
        {
            get { return tickFormat; }
        }


        /// <summary>
        /// This AxisLimits uses the time axis type.
        /// </summary>
        public override AxisType AxisType
        {
            get { return AxisType.Time; }
        }


        public override AxisLimits Copy(float newMax, AxisLimitOrigin origin)
        {
            // Keeps the current start and moves only the end, through Create.
            return this.Create(this.StartValue, newMax, origin);
        }


        public override AxisLimits Copy(string postFix)
        {
            return new TimeAxisLimits(this.AbsoluteStart, this.TickFormat, this.StartValue, this.StepValue, this.Length, this.Origin, this.UserObject);
        }


        protected override AxisLimits Create(float start, float stop, AxisLimitOrigin origin)
        {
            // Two points, start and start + step, so stop comes back as the second value: start 10
            // and stop 70 give step 60.
            return new TimeAxisLimits(this.AbsoluteStart, this.TickFormat, start, stop - start, 2, origin, this.UserObject);
        }

        #region implemented abstract members of AxisLimits

        public override AxisLimits OnClone()
        {
            return new TimeAxisLimits(this.AbsoluteStart, this.TickFormat, this.StartValue, this.StepValue, this.Length, this.Origin, this.UserObject);
        }


        public override AxisLimits SetRange(float startValue, float stopValue)
        {
            // Same two-point layout as Create, marked Scroll.
            return new TimeAxisLimits(this.AbsoluteStart, this.TickFormat, startValue, stopValue - startValue, 2, AxisLimitOrigin.Scroll, this.UserObject);
        }


        public override string GetFormattedTick(float val)
        {
            // Sanity.
            if (float.IsNaN(val))
                return "?";

            // val counts seconds after AbsoluteStart: with a start at 12:00:00 and val 90, the
            // default format prints 12:01:30.
            return (this.AbsoluteStart + TimeSpan.FromSeconds(val)).ToString(this.tickFormat);
        }


        protected override void AttachXmlAttributes(IList<Attribute> list)
        {
            base.AttachXmlAttributes(list);

            // Written under the names the XML constructor reads back.
            list.Add(Attribute.Create("abs", this.AbsoluteStart));
            list.Add(Attribute.Create("format", this.TickFormat));
        }

        #endregion
    }

    #endregion
}
