using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Perception.Core;
using Perception.Core.Serialization;
using PRIROLOR.Platform.Presentation.Contour;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Represents the axis limits for a linear axis.
	/// </summary>
	public class LinearAxisLimits : AxisLimits, ISerializable
	{
		#region Constructor and static methods

		/// <summary>
		/// Every value is derived from a start value, a step and a point count: stop = start +
		/// (length - 1) × step. For example, a start of 2, a step of 3 and a length of 2 give 2..5.
		/// </summary>
		private bool absolute;
		private float startValue;
		private float stepValue = 1f;
		private int length = 1;
		/// <summary>
		/// Creates a default instance.
		/// </summary>
		public LinearAxisLimits()
		{
		}

		/// <summary>
		/// Serialization constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected LinearAxisLimits(SerializationInfo info, StreamingContext context)
		{
			// Each field keeps its initializer default when its tag is absent.
			startValue = SerializationHelper.GetValue(info, c_StartValue, startValue);
			stepValue = SerializationHelper.GetValue(info, c_StepValue, stepValue);
			length = SerializationHelper.GetValue(info, c_Length, length);
			absolute = SerializationHelper.GetValue(info, c_Absolute, absolute);
		}

		#region Serialization

		// Tags
		private const string c_StartValue = "LinearStartValue";
		private const string c_StepValue = "LinearStepValue";
		private const string c_Length = "LinearLength";
		private const string c_Absolute = "LinearAbsolute";

		/// <summary>
		/// Getter of the serialization info.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(c_StartValue, startValue);
			info.AddValue(c_StepValue, stepValue);
			info.AddValue(c_Length, length);
			info.AddValue(c_Absolute, absolute);
		}


		#endregion

		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="startValue"></param>
		/// <param name="stepValue"></param>
		/// <param name="length"></param>
		/// <param name="absolute"></param>
		/// <param name="origin"></param>
		/// <param name="userObject"></param>
		/// <param name="postfix"></param>
		public LinearAxisLimits(float startValue, float stepValue, int length, bool absolute, AxisLimitOrigin origin, object userObject, string postfix)
			: base(origin, userObject, postfix)
		{
			this.startValue = startValue;
			this.stepValue = stepValue;
			this.length = length;
			this.absolute = absolute;
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="startValue"></param>
		/// <param name="stepValue"></param>
		/// <param name="length"></param>
		/// <param name="origin"></param>
		/// <param name="userObject"></param>
		/// <param name="postfix"></param>
		public LinearAxisLimits(float startValue, float stepValue, int length, AxisLimitOrigin origin, object userObject, string postfix)
			: this(startValue, stepValue, length, false, origin, userObject, postfix)
		{
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="startValue"></param>
		/// <param name="stepValue"></param>
		/// <param name="length"></param>
		/// <param name="origin"></param>
		/// <param name="userObject"></param>
		public LinearAxisLimits(float startValue, float stepValue, int length, AxisLimitOrigin origin, object userObject)
			: this(startValue, stepValue, length, origin, userObject, null)
		{
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="startValue"></param>
		/// <param name="stepValue"></param>
		/// <param name="length"></param>
		public LinearAxisLimits(float startValue, float stepValue, int length)
			: this(startValue, stepValue, length, AxisLimitOrigin.Initial, null)
		{
		}

		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="startValue"></param>
		/// <param name="stopValue"></param>
		/// <param name="origin"></param>
		/// <param name="userObject"></param>
		/// <param name="postfix"></param>
		public LinearAxisLimits(float startValue, float stopValue, AxisLimitOrigin origin, object userObject, string postfix)
			: this(startValue, stopValue - startValue, 2, origin, userObject, postfix)
		{
		}

		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="startValue"></param>
		/// <param name="stopValue"></param>
		/// <param name="origin"></param>
		public LinearAxisLimits(float startValue, float stopValue, AxisLimitOrigin origin)
			: this(startValue, stopValue, origin, null, null)
		{
		}

		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="startValue"></param>
		/// <param name="stopValue"></param>
		public LinearAxisLimits(float startValue, float stopValue)
			: this(startValue, stopValue - startValue, 2, AxisLimitOrigin.Initial, null)
		{
		}

		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="postfix"></param>
		public LinearAxisLimits(string postfix)
			: this(float.NaN, float.NaN, 2, AxisLimitOrigin.Initial, null, postfix)
		{
		}

		/// <summary>
		/// Creates an instance from the given xml attributes.
		/// </summary>
		/// <param name="attributes"></param>
		public LinearAxisLimits(IEnumerable<Attribute> attributes)
			: base(attributes)
		{
			var last = new AttributeCollection(attributes);
			float f;
			if (last.TryParse("start", out f))
				startValue = f;
			float step;
			if (last.TryParse("step", out step))
				stepValue = step;
			int num;
			if (last.TryParse("length", out num))
				length = num;
			bool flag;
			if (last.TryParse("abs", out flag))
				absolute = flag;
		}

		/// <summary>
		/// Creates axis limits with start 0, stop 1, length 2.
		/// </summary>
		/// <returns></returns>
		public static AxisLimits CreateInitial(bool absolute = false)
		{
			return new LinearAxisLimits(0f, 1f, 2, absolute, AxisLimitOrigin.Initial, null, null);
		}

		#endregion
		#region Getter

		/// <summary>
		/// Returns the axis type
		/// </summary>
		public override AxisType AxisType
		{
			get { return AxisType.Linear; }
		}
		/// <summary>
		/// Returns the start value
		/// </summary>
		public override float StartValue
		{
			get { return startValue; }
		}
		/// <summary>
		/// Returns the stop value
		/// </summary>
		public override float StopValue
		{
			get
			{
				// A length of zero or less has no last point, so the stop value is NaN.
				if (length <= 0)
					return float.NaN;
				return GetValueAt(length - 1);
			}
		}
		/// <summary>
		/// Returns the value at the given index
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public override float GetValueAt(int index)
		{
			if (index < 0)
				return float.NaN;
			// Indices past the last point yield NaN rather than extrapolated values.
			if (index > length - 1)
				return float.NaN;
			return startValue + index * stepValue;
		}
		/// <summary>
		/// Returns an index for the given value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public override int GetIndexOf(float val)
		{
			if (float.IsNaN(val))
				return -1;
			// Values outside the span are clamped to the first or last index.
			if (val > StopValue)
				return length - 1;
			if (val < StartValue)
				return 0;
			float[] vals = { val };
			if (!NormalizeValues(vals, false))
				return -1;
			// The result is truncated, not rounded. A normalized 0.59 with a length of 11 gives
			// index 5.
			return (int)(vals[0] * (length - 1));
		}
		/// <summary>
		/// Returns the length
		/// </summary>
		public int Length
		{
			get { return length; }
		}
		/// <summary>
		/// Returns the step value
		/// </summary>
		public float StepValue
		{
			get { return stepValue; }
		}
		/// <summary>
		/// Returns the range (<see cref="P:PRIROLOR.Platform.Presentation.Contour.LinearAxisLimits.StopValue" /> - <see cref="P:PRIROLOR.Platform.Presentation.Contour.LinearAxisLimits.StartValue" />).
		/// </summary>
		public float Range
		{
			get { return StopValue - StartValue; }
		}

		/// <summary>
		/// Returns true if absolute values are only allowed
		/// </summary>
		public bool IsAbsolute
		{
			get { return absolute; }
		}

		#endregion
		#region Abstract methods

		/// <summary>
		/// Normalized the given array of values to the range start and stop value.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="tickValues"></param>
		/// <returns></returns>
		public override bool NormalizeValues(float[] source, bool tickValues)
		{
			if (source == null)
				return false;
			return Normalize.Array(source, StartValue, StopValue);
		}

		/// <summary>
		/// Inverts the given array of values normalized by <see cref="M:PRIROLOR.Platform.Presentation.Contour.AxisLimits.NormalizeValues(System.Single[],System.Boolean)" />
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public override bool InverseNormalizedValues(float[] source)
		{
			if (source == null)
				return false;
			return Normalize.InverseArray(source, StartValue, StopValue);
		}
		/// <summary>
		/// Creates an instance form the given values.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="stop"></param>
		/// <param name="origin"></param>
		/// <returns></returns>
		protected virtual AxisLimits Create(float start, float stop, AxisLimitOrigin origin)
		{
			return new LinearAxisLimits(start, stop - start, 2, IsAbsolute, origin, UserObject, PostFix);
		}
		/// <summary>
		/// Writes the xml attributes
		/// </summary>
		/// <param name="list"></param>
		protected override void AttachXmlAttributes(IList<Attribute> list)
		{
			base.AttachXmlAttributes(list);
			list.Add(Attribute.Create("start", StartValue));
			list.Add(Attribute.Create("step", StepValue));
			list.Add(Attribute.Create("length", Length));
			list.Add(Attribute.Create("abs", IsAbsolute));
		}
		/// <summary>
		/// Scrolls with the given operation and bound.
		/// </summary>
		/// <param name="operation"></param>
		/// <param name="bound"></param>
		public override AxisLimits Scroll(ScrollOperation operation, AxisBound bound)
		{
			float start = StartValue;
			float stop = StopValue;
			if (!start.IsNumber() || !stop.IsNumber())
			{
				return this;
			}

			var allowNegativeValues = !IsAbsolute;

			switch (bound)
			{
				case AxisBound.Lower:
					// Grow rounds the start up to the next nice value and Shrink rounds it down.
					// The result is accepted only if it stays below the stop value.
					start = operation == ScrollOperation.Grow ? Rounding.MakeNiceLin2(start, 1, allowNegativeValues) : Rounding.MakeNiceLin2(start, -1, allowNegativeValues);
					if (start.IsNumber())
					{
						// An absolute axis never starts below zero.
						if (IsAbsolute && start < 0)
						{
							start = 0;
						}
						if (start < stop)
						{
							return Create(start, stop, AxisLimitOrigin.Scroll);
						}
					}
					break;
				case AxisBound.Upper:
					stop = operation == ScrollOperation.Grow ? Rounding.MakeNiceLin2(stop, 1, allowNegativeValues) : Rounding.MakeNiceLin2(stop, -1, allowNegativeValues);
					// A new stop value that does not exceed the start value is rejected, and the
					// limits are kept.
					if (stop.IsNumber() && stop > start)
					{
						return Create(start, stop, AxisLimitOrigin.Scroll);
					}
					break;
				case AxisBound.Middle:
					// Modify bound according to 'alternative'.
					if (AlternativeAction)
					{
						// Calculate a manual range.
						float m = Math.Abs(start);
						// The axis is rebuilt around zero using the start value's magnitude, so a
						// start of -3 could become -5..5 after Grow.
						m = operation == ScrollOperation.Grow ? Rounding.MakeNiceLin2(m, 1, allowNegativeValues) : Rounding.MakeNiceLin2(m, -1, allowNegativeValues);
						start = -m;
						stop = m;
					}
					else
					{
						// Move the range set by the shift value.
						var start0 = start;
						start = operation == ScrollOperation.Grow ? Rounding.MakeNiceLin2(start, 1, allowNegativeValues) : Rounding.MakeNiceLin2(start, -1, allowNegativeValues);
						// The start is snapped to a nice value and the stop is shifted by the same
						// amount, so the span width is kept.
						float shift = start - start0;
						stop += shift;
					}

					if (IsAbsolute)
					{
						// Search the negative values and set them to zero.
						start = Math.Max(0f, start);
						// Negative ends are clamped to zero, so an absolute axis
						// never goes below zero.
						stop = Math.Max(start, stop);
					}

					return Create(start, stop, AxisLimitOrigin.Scroll);
			}
			return this;
		}
		/// <summary>
		/// Returns the autoscale settings.
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="useLevel"></param>
		/// <returns></returns>
		public override AxisLimits AutoScale(IGraphDataCollection dataCollection, bool useLevel)
		{
			RangeSingle range;
			if (!GraphDataCollection.TryGetRange(dataCollection, useLevel, out range))
			{
				return this;
			}

			// Subclasses can remap data here; the decibel axis, for example, converts the values
			// to dB.
			float start = ValidateValue(range.Start);
			float stop = ValidateValue(range.Stop);

			// Modify calculation with respect to 'alternative'.
			if (AlternativeAction)
			{
				return Create(start, stop, AxisLimitOrigin.Autoscale);
			}

			// Already-nice ends are kept as they are. Other ends are rounded outward: the start
			// downward and the stop upward.
			int startArg = 0;
			if (!Rounding.IsNice(start))
				startArg = -1;

			int stopArg = 0;
			if (!Rounding.IsNice(stop))
				stopArg = 1;

			var niceStart = Rounding.MakeNiceLin2(start, startArg, !IsAbsolute);
			var niceStop = Rounding.MakeNiceLin2(stop, stopArg, !IsAbsolute);
			if (IsAbsolute)
			{
				niceStart = Math.Max(0f, niceStart);
				// This keeps stop at or above start after the start has been clamped to zero.
				niceStop = Math.Max(niceStart, niceStop);
			}

			return Create(niceStart, niceStop, AxisLimitOrigin.Autoscale);
		}

		/// <summary>
		/// Returns the autoscale settings for the given plot data and axis orientation.
		/// </summary>
		/// <param name="plotData"></param>
		/// <param name="orientation"></param>
		/// <returns></returns>
		public override AxisLimits AutoScale(IPlotData plotData, AxisOrientation orientation)
		{
			if (plotData == null)
			{
				return this;
			}

			// The default orientation autoscales to the data's own minimum and maximum; the other
			// orientations use the matching data axis.
			if (orientation == default(AxisOrientation))
			{
				plotData.ValidateMinMax();
				var min = plotData.GetMin();
				if (float.IsNaN(min))
					return this;
				var max = plotData.GetMax();
				if (float.IsNaN(max))
					return this;
				min = ValidateValue(min);
				max = ValidateValue(max);
				return Create(Rounding.MakeNiceLin(min), Rounding.MakeNiceLin(max), AxisLimitOrigin.Autoscale);
			}

			if (orientation == AxisOrientation.Horizontal)
			{
				var rangeChanger = plotData.HorizontalDataAxis();
				if (rangeChanger != null)
				{
					return CreateFromDataAxis(rangeChanger, AxisLimitOrigin.Autoscale);
				}
			}

			if (orientation == AxisOrientation.Vertical)
			{
				var rangeChanger = plotData.VerticalDataAxis();
				if (rangeChanger != null)
				{
					return CreateFromDataAxis(rangeChanger, AxisLimitOrigin.Autoscale);
				}
			}

			return this;
		}

		/// <summary>
		/// Sets the given value given by the bound.
		/// </summary>
		/// <param name="newValue"></param>
		/// <param name="bound"></param>
		/// <returns></returns>
		public override AxisLimits SetValue(float newValue, AxisBound bound)
		{
			if (bound == AxisBound.Lower)
				return SetRange(newValue, StopValue);
			if (bound == AxisBound.Upper)
				return SetRange(StartValue, newValue);
			return this;
		}
		/// <summary>
		/// Returns the axis limits for the manual axis settings.
		/// </summary>
		/// <param name="startValue"></param>
		/// <param name="stopValue"></param>
		/// <returns></returns>
		public override AxisLimits SetRange(float startValue, float stopValue)
		{
			if (float.IsNaN(startValue))
				return this;
			if (float.IsNaN(stopValue))
				return this;
			// Ranges that are empty or reversed are ignored, and the current limits are returned.
			if (startValue >= stopValue)
				return this;
			if (IsAbsolute)
			{
				if (startValue < 0 || stopValue < 0)
					return this;
			}
			// The result always has two points, whatever the length was before.
			return new LinearAxisLimits(startValue, stopValue - startValue, 2, IsAbsolute, AxisLimitOrigin.Scroll, UserObject, PostFix);
		}
		/// <summary>
		/// Returns an array of floats
		/// </summary>
		/// <param name="majorOnly"></param>
		/// <returns></returns>
		public override float[] GetTickmarks(bool majorOnly)
		{
			float[] ticks;
			if (!TickFactory.CreateLinear(StartValue, StopValue, out ticks))
				return null;
			return ticks;
		}
		/// <summary>
		/// Returns the count of scroll operation.
		/// </summary>
		/// <returns></returns>
		public override int GetScrollAreaCount()
		{
			// There are three scroll areas, matching the Lower, Middle and Upper bounds that
			// Scroll handles.
			return 3;
		}
		/// <summary>
		/// Clones the current object.
		/// </summary>
		/// <returns></returns>
		public override AxisLimits OnClone()
		{
			return new LinearAxisLimits(startValue, stepValue, length, IsAbsolute, AxisLimitOrigin.Autoscale, UserObject, PostFix);
		}
		/// <summary>
		/// Copy with new stop value.
		/// </summary>
		/// <param name="newMax"></param>
		/// <param name="origin"></param>
		/// <returns></returns>
		public override AxisLimits Copy(float newMax, AxisLimitOrigin origin)
		{
			return new LinearAxisLimits(StartValue, newMax - StartValue, 2, IsAbsolute, origin, UserObject, PostFix);
		}
		/// <summary>
		/// Copy with new post fix.
		/// </summary>
		/// <param name="postFix"></param>
		/// <returns></returns>
		public override AxisLimits Copy(string postFix)
		{
			return new LinearAxisLimits(StartValue, StepValue, Length, IsAbsolute, Origin, UserObject, postFix);
		}
		/// <summary>
		/// Tests for equality.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj is LinearAxisLimits)
			{
				var limits = (LinearAxisLimits)obj;
				if (ReferenceEquals(this, limits))
				{
					return true;
				}
				if (limits.StartValue == StartValue && limits.StepValue == StepValue && limits.StopValue == StopValue &&
					limits.Origin == Origin && limits.PostFix == PostFix)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns the hash value.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The hash uses only the step and length, so limits that are equal always share a
			// hash.
			return stepValue.GetHashCode() ^ length.GetHashCode();
		}
		#endregion
	}
}
