using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Perception.Core.Serialization;

namespace PRIROLOR.Platform.Presentation.Contour.PerceptionClasses
{
    /// <summary>
    /// Linear axis whose tick values are offsets from `actualStart`, and whose tick labels show
    /// `actualStart` plus the offset. Every copy, clone and range change passes `actualStart` on
    /// unchanged. It is saved through `ISerializable` and through the XML attribute "actualStart".
    /// `Create` and `SetRange` rebuild the axis as two steps of half the span, so that `StopValue`
    /// lands on the requested end.
    /// </summary>
    public class RelativeTimeAxisLimits : LinearAxisLimits, ISerializable
    {
        private readonly float actualStart;

        private const string c_ActualStart = "RelativeTimeActualStart";

        #region Constructors/Destructors
        protected RelativeTimeAxisLimits(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The third argument is the field's value before assignment, which is 0 at this point.
            actualStart = SerializationHelper.GetValue(info, c_ActualStart, actualStart);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the linear start, step and length under these names, next to `actualStart`,
            // which the serialization constructor reads back.
            info.AddValue("LinearStartValue", this.StartValue);
            info.AddValue("LinearStepValue", this.StepValue);
            info.AddValue("LinearLength", this.Length);
            info.AddValue(c_ActualStart, this.actualStart);
        }

        public RelativeTimeAxisLimits(float actualStart, float start, float step, int length, AxisLimitOrigin origin, object userObject)
        : base(start, step, length, origin, userObject)
        {
            this.actualStart = actualStart;
        }

        public RelativeTimeAxisLimits()
        {
        }

        internal RelativeTimeAxisLimits(IEnumerable<Attribute> attributes) : base(attributes)
        {
            var collection = new AttributeCollection(attributes);

            // If the attribute is missing or unparsable, `actualStart` stays 0.
            if (collection.TryParse("actualStart", out float value) == true)
            {
                this.actualStart = value;
            }
        }
        #endregion

        public float ActualStart
        {
            get
            {
                return this.actualStart;
            }
        }

        public override float StopValue
        {
            get
            {
                if (this.Length <= 0)
                {
                    return float.NaN;
                }

                // Adds all `Length` steps to the start. For example, start 0, step 5 and length 2
                // give 10.
                return this.StartValue + (this.Length * this.StepValue);
            }
        }

        public override AxisType AxisType
        {
            get
            {
                return AxisType.Linear;
            }
        }

        /// <summary>
        /// Keeps the current start and replaces the end with `newMax`, through `Create`.
        /// </summary>
        public override AxisLimits Copy(float newMax, AxisLimitOrigin origin)
        {
            return this.Create(this.StartValue, newMax, origin);
        }

        /// <summary>
        /// `postFix` is not used, so the result is the same as `OnClone`.
        /// </summary>
        public override AxisLimits Copy(string postFix)
        {
            return new RelativeTimeAxisLimits(this.ActualStart, this.StartValue, this.StepValue, this.Length, this.Origin, this.UserObject);
        }

        protected override AxisLimits Create(float start, float stop, AxisLimitOrigin origin)
        {
            // Two steps of half the span: `Create(0, 10, o)` gives step 5 and length 2, so
            // `StopValue` is 0 + 2 × 5 = 10.
            return new RelativeTimeAxisLimits(this.ActualStart, start, (stop - start) / 2, 2, origin, this.UserObject);
        }

        public override AxisLimits OnClone()
        {
            return new RelativeTimeAxisLimits(this.ActualStart, this.StartValue, this.StepValue, this.Length, this.Origin, this.UserObject);
        }

        public override AxisLimits SetRange(float startValue, float stopValue)
        {
            float delta = (stopValue - startValue) / 2;

            // Same two-step layout as `Create`, but the origin is always `Scroll`.
            return new RelativeTimeAxisLimits(this.ActualStart, startValue, delta, 2, AxisLimitOrigin.Scroll, this.UserObject);
        }

        public override string GetFormattedTick(float val)
        {
            // The label shows absolute time, so the offset is added to `ActualStart` before
            // formatting.
            float abs = this.ActualStart + val;

            if (float.IsNaN(abs))
            {
                return "?";
            }

            int significantDigits = 2;

            string s;

            // Tries 2 digits first. If the text is longer than 5 characters and ends in a digit,
            // it retries once with 1 digit; the counter then reaches 0 and the loop stops, so
            // there are at most two attempts.
            do
            {
                s = FloatingPointString.Format(abs, significantDigits);
                significantDigits--;
            }
            while (s.Length > 5 && (significantDigits > 0 && char.IsDigit(s[s.Length - 1])));

            return s;
        }

        protected override void AttachXmlAttributes(IList<Attribute> list)
        {
            base.AttachXmlAttributes(list);
            // Written with the invariant culture, which the attributes constructor parses back.
            list.Add(Attribute.Create("actualStart", this.ActualStart));
        }
    }
}
