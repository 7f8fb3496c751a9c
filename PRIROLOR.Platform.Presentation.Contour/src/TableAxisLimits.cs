using System;
using System.Collections.Generic;
using Perception.Core.Serialization;


namespace PRIROLOR.Platform.Presentation.Contour
{
    #region TableAxisLimits

    /// <summary>
    /// This implementation has the sole intention of being easy to work with in a table.
    /// </summary>
    public class TableAxisLimits : AxisLimits
    {
        /// <summary>
        /// Limits read from XML get their table from the "table" attribute; without one, and from
        /// the parameterless constructor, the table is empty.
        /// </summary>
        private readonly TableDataAxis internalAxis;


        // Supporting XML deserialisation on localised computers.
        public TableAxisLimits()
        {
            this.internalAxis = new TableDataAxis(null, (string)null);
        }


        internal TableAxisLimits(IEnumerable<Attribute> attributes)
            : base(attributes)
        {
            float[] values = null;
            if (new AttributeCollection(attributes).TryParse("table", out string table))
                values = BytesEncoder.FromBase64String(table);
            this.internalAxis = new TableDataAxis(values, (string)null);
        }


        public TableAxisLimits(float[] values, AxisLimitOrigin origin, object userObject, string postFix = null)
            : base(origin, userObject, postFix)
        {
            this.internalAxis = new TableDataAxis(values, (string)null);
        }


        internal TableAxisLimits(TableDataAxis internalAxis, AxisLimitOrigin origin, object userObject, string postFix)
            : base(origin, userObject, postFix)
        {
            this.internalAxis = internalAxis;
        }


        /// <summary>
        /// This AxisLimits uses the table axis type.
        /// </summary>
        public override AxisType AxisType
        {
            get { return AxisType.Table; }
        }


        public override float StartValue
        {
            get { return internalAxis.Minimum; }
        }


        public override float StopValue
        {
            get { return internalAxis.Maximum; }
        }


        /// <summary>
        /// The ticks divide the span into five evenly spaced values independent of the table
        /// entries. For example, 0..8 gives 0, 2, 4, 6, 8.
        /// </summary>
        public override float[] GetTickmarks(bool majorOnly)
        {
            // MAke sure that we end up with something that make some sense.
            if (float.IsNaN(this.StartValue) || float.IsNaN(this.StopValue))
                return new float[] { float.NaN, float.NaN };

            // Split the distance from start to stop in four equal steps.
            var distance = Math.Abs(this.StopValue - this.StartValue);
            var step = distance / 4f;
            var min = Math.Min(this.StartValue, this.StopValue);
            var max = Math.Max(this.StartValue, this.StopValue);
            return new float[] { min, min + 1 * step, min + 2 * step, min + 3 * step, max };
        }


        public override float GetValueAt(int index)
        {
            // Return whole line.
            return internalAxis.GetCenterValue(index);
        }


        public override int GetIndexOf(float value)
        {
            // Return whole line.
            return internalAxis.GetIndexOf(value);
        }


        public override bool NormalizeValues(float[] source, bool tickValues)
        {
            if (source == null)
                return false;

            // Sanity.
            if (float.IsNaN(internalAxis.Minimum) || float.IsNaN(internalAxis.Maximum))
                return false;

            // When all values are equal the width is zero, so normalised values become NaN or
            // infinity.
            var width = internalAxis.Maximum - internalAxis.Minimum;

            // Whole line.
            for (var k = 0; k < source.Length; ++k)
                source[k] = (source[k] - internalAxis.Minimum) / width;

            return true;
        }


        public override bool InverseNormalizedValues(float[] source)
        {
            if (source == null)
                return false;

            // Sanity.
            if (float.IsNaN(internalAxis.Minimum) || float.IsNaN(internalAxis.Maximum))
                return false;

            var width = internalAxis.Maximum - internalAxis.Minimum;

            // Whole line.
            for (var k = 0; k < source.Length; ++k)
                source[k] = source[k] * width + internalAxis.Minimum;

            return true;
        }


        public override AxisLimits Scroll(ScrollOperation operation, AxisBound bound)
        {
            // A table axis cannot scroll. A copy is returned that differs only in origin.
            return new TableAxisLimits((TableDataAxis)internalAxis.Clone(), AxisLimitOrigin.Scroll, this.UserObject, this.PostFix);
        }


        public override AxisLimits OnClone()
        {
            return new TableAxisLimits((TableDataAxis)internalAxis.Clone(), this.Origin, this.UserObject, this.PostFix);
        }


        /// <summary>
        /// Make a copy of current instance.
        /// </summary>
        public override AxisLimits Copy(float newMax, AxisLimitOrigin origin)
        {
            // newMax is ignored because the range is fixed by the table values.
            return new TableAxisLimits((TableDataAxis)internalAxis.Clone(), origin, this.UserObject, this.PostFix);
        }


        /// <summary>
        /// Make a copy of current instance.
        /// </summary>
        public override AxisLimits Copy(string postFix)
        {
            return new TableAxisLimits((TableDataAxis)internalAxis.Clone(), this.Origin, this.UserObject, postFix);
        }


        /// <summary>
        /// The table values are written as the Base64 text of the axis's own XML.
        /// </summary>
        protected override void AttachXmlAttributes(IList<Attribute> list)
        {
            base.AttachXmlAttributes(list);
            if (BytesEncoder.FindBase64String(((IXmlPersist)internalAxis).ToXml(), out string table))
                list.Add(Attribute.Create("table", table));
        }
    }

    #endregion
}
