using System;
namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Represents the axis limits of an axis representing an index.
	/// </summary>
	public class IndexAxisLimits : LinearAxisLimits
	{
		/// <summary>
		/// Creates an instance of a default axis limits.
		/// </summary>
		/// <param name="length"></param>
		/// <param name="origin"></param>
		/// <param name="userObject"></param>
		public IndexAxisLimits(int length, AxisLimitOrigin origin, object userObject)
			: base(0, 1, length, origin, userObject)
		{
		}
		/// <summary>
		/// Creates an instance.
		/// </summary>
		/// <param name="length"></param>
		public IndexAxisLimits(int length)
			: this(length, AxisLimitOrigin.Initial, null)
		{
		}
		/// <summary>
		/// Flags the axis type.
		/// </summary>
		public override AxisType AxisType
		{
			get { return AxisType.Index; }
		}
		/// <summary>
		/// Returns an unit axis limits whose starts value is 0 and stop value is 1.
		/// </summary>
		public static IndexAxisLimits Unity
		{
			// A length of 2 gives the values 0 and 1.
			get { return new IndexAxisLimits(2); }
		}
		/// <summary>
		/// Returns an empty axis limits whose start value as well as the stop value is 0.
		/// </summary>
		public static IndexAxisLimits Empty
		{
			// A length of 1 gives a single value, so both the start and the stop are 0.
			get { return new IndexAxisLimits(1); }
		}
		/// <summary>
		/// Overrides the equal operator.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj is IndexAxisLimits)
			{
				var limits = (IndexAxisLimits)obj;
				if (ReferenceEquals(this, limits))
				{
					return true;
				}
				// Unlike the linear equality, this comparison ignores Origin and PostFix.
				if (limits.StartValue == StartValue && limits.StopValue == StopValue && limits.StepValue == StepValue)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns the hash code.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return StartValue.GetHashCode() ^ StepValue.GetHashCode();
		}
		/// <summary>
		/// Clones the current object.
		/// </summary>
		/// <returns></returns>
		public override AxisLimits OnClone()
		{
			// A clone is always marked Autoscale, whatever the origin of this instance.
			return new IndexAxisLimits(Length, AxisLimitOrigin.Autoscale, UserObject);
		}
	}
}
