using System;
using System.Collections.Generic;
using PRIROLOR.Platform.Presentation.Contour;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Represents the axis limits of an axis that is symmetric around zero.
	/// </summary>
	public class BipolarAxisLimits : AxisLimits
	{
		/// <summary>
		/// Definies the constant for the default value.
		/// </summary>
		public static float DefaultPositiveValue = 1.0f;
		/// <summary>
		/// Stored as a magnitude; the axis always spans -positiveValue to +positiveValue, so 5
		/// gives -5..5 with a range of 10.
		/// </summary>
		private readonly float positiveValue = DefaultPositiveValue;
		/// <summary>
		/// Creates a default instance
		/// </summary>
		public BipolarAxisLimits()
		{
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="positiveValue"></param>
		/// <param name="origin"></param>
		/// <param name="userObject"></param>
		/// <param name="postFix"></param>
		public BipolarAxisLimits( float positiveValue, AxisLimitOrigin origin, object userObject, string postFix )
			: base( origin, userObject, postFix )
		{
			// The sign is dropped so that the start value stays at or below zero and the stop
			// value at or above it.
			this.positiveValue = Math.Abs( positiveValue );
		}
		/// <summary>
		/// Create an instance
		/// </summary>
		/// <param name="positiveValue"></param>
		/// <param name="origin"></param>
		/// <param name="userObject"></param>
		public BipolarAxisLimits( float positiveValue, AxisLimitOrigin origin, object userObject )
			: this( positiveValue, origin, userObject, null )
		{
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="positiveValue"></param>
		/// <param name="origin"></param>
		public BipolarAxisLimits( float positiveValue, AxisLimitOrigin origin )
			: this( positiveValue, origin, null )
		{
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="positiveValue"></param>
		public BipolarAxisLimits( float positiveValue )
			: this( positiveValue, AxisLimitOrigin.Initial, null )
		{
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="postFix"></param>
		public BipolarAxisLimits( string postFix )
			: this( DefaultPositiveValue, AxisLimitOrigin.Initial, null, postFix )
		{
		}

		/// <summary>
		/// Restores the half-range from the "pos" attribute that AttachXmlAttributes writes. If the
		/// attribute is absent, DefaultPositiveValue is kept.
		/// </summary>
		internal BipolarAxisLimits( IEnumerable<Attribute> attributes )
			: base( attributes )
		{
			var last = new AttributeCollection( attributes );
			float f;
			if( last.TryParse( "pos", out f ) )
				positiveValue = f;
		}

		/// <summary>
		/// Returns the axis type
		/// </summary>
		public override AxisType AxisType
		{
			get { return AxisType.Bipolar; }
		}
		/// <summary>
		/// Returns the start value
		/// </summary>
		public override float StartValue
		{
			get { return -positiveValue; }
		}
		/// <summary>
		/// Returns the stop value
		/// </summary>
		public override float StopValue
		{
			get { return positiveValue; }
		}
		/// <summary>
		/// Returns the value at the given index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public override float GetValueAt( int index )
		{
			// Only three indices exist: 0 is the negative limit, 1 is zero and 2 is the positive
			// limit. Any other index yields NaN.
			if( index < 0 )
				return float.NaN;
			if( index == 0 )
				return -positiveValue;
			if( index == 1 )
				return 0f;
			if( index == 2 )
				return positiveValue;
			return float.NaN;
		}
		/// <summary>
		/// Represents the range.
		/// </summary>
		public float Range
		{
			get { return 2f * positiveValue; }
		}
		/// <summary>
		/// Normalized the given array of values to the range start and stop value.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="tickValues"></param>
		/// <returns></returns>
		public override bool NormalizeValues( float[] source, bool tickValues )
		{
			if( source == null )
				return false;
			// Start and stop are mirror images, so a value of zero normalizes to the middle of the
			// span.
			return Normalize.Array( source, StartValue, StopValue );
		}
		/// <summary>
		/// Scrolls the symmetric limits.
		/// </summary>
		/// <param name="operation"></param>
		/// <param name="bound"></param>
		/// <returns></returns>
		public override AxisLimits Scroll( ScrollOperation operation, AxisBound bound )
		{
			float start = StartValue;
			float newMax = StopValue;
			// Only the lower and middle bounds (those ordered at or below Middle) rescale this
			// axis. Any other bound leaves it unchanged.
			if( bound <= AxisBound.Middle && !float.IsNaN( start ) && !float.IsNaN( newMax ) )
			{
				// Shrink rounds the half-range down to a nice value and Grow rounds it up. Both
				// ends move together, so the axis stays symmetric.
				newMax = operation != ScrollOperation.Grow ? Rounding.MakeNiceLin( newMax, -1 ) : Rounding.MakeNiceLin( newMax, 1 );
				// Math.Abs protects against the rounding result changing sign. Unlike AutoScale
				// and SetRange, this does not carry over UserObject or PostFix.
				return new BipolarAxisLimits( Math.Abs( newMax ), AxisLimitOrigin.Scroll );
			}
			return this;
		}

		/// <summary>
		/// Returns the autoscale settings.
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="useLevel"></param>
		/// <returns></returns>
		public override AxisLimits AutoScale( IGraphDataCollection dataCollection, bool useLevel )
		{
			if( dataCollection == null )
				return this;
			if( dataCollection.IsEmpty )
				return this;
			// The start values are chosen so that the first real minimum and maximum always
			// replace them.
			var minValue = float.PositiveInfinity;
			var maxValue = float.NegativeInfinity;
			foreach( IGraphData graphData in dataCollection )
			{
				if( graphData != null )
				{
					float min = float.NaN;
					float max = float.NaN;
					var values = graphData.GetValues();
					if( Normalize.GetArrayMinMax( values, out min, out max ) )
					{
						if( min < minValue )
							minValue = min;
						if( max > maxValue )
							maxValue = max;
					}
				}
			}
			// An infinity here means no graph yielded a min and max, so the current limits are
			// kept.
			if( float.IsInfinity( minValue ) || float.IsInfinity( maxValue ) )
				return this;
			float absMin = Math.Abs( minValue );
			float absMax = Math.Abs( maxValue );
			// The larger magnitude on either side sets the half-range, so data from -3 to 7 gives
			// a half-range of 7 before rounding.
			float newMax = Math.Max( absMin, absMax );
			// With AlternativeAction set, the exact data extent is used without nice rounding.
			if( !AlternativeAction )
				newMax = Rounding.MakeNiceLin( newMax, 1 );
			return new BipolarAxisLimits( newMax, AxisLimitOrigin.Autoscale, UserObject, PostFix );
		}
		/// <summary>
		/// Returns the axis limits for the manual axis settings.
		/// </summary>
		/// <param name="startValue"></param>
		/// <param name="stopValue"></param>
		/// <returns></returns>
		public override AxisLimits SetRange( float startValue, float stopValue )
		{
			// The span must stay symmetric, so the larger magnitude of the two requested ends
			// wins. For example, (-2, 8) becomes -8..8.
			return new BipolarAxisLimits( Math.Max( Math.Abs( startValue ), Math.Abs( stopValue ) ), AxisLimitOrigin.Scroll, UserObject, PostFix );
		}
		/// <summary>
		/// Returns an array of floats
		/// </summary>
		/// <param name="majorOnly"></param>
		/// <returns></returns>
		public override float[] GetTickmarks( bool majorOnly )
		{
			if( Range <= 0.0 )
				return null;
			float[] ticks;
			// Ticks are generated across the whole symmetric span, from -StopValue to +StopValue.
			if( !TickFactory.CreateLinear( -StopValue, StopValue, out ticks ) )
				return null;
			return ticks;
		}
		/// <summary>
		/// Returns the count of scroll operation.
		/// </summary>
		/// <returns></returns>
		public override int GetScrollAreaCount()
		{
			// There is one scroll area, because the two ends of this axis always move together.
			return 1;
		}
		/// <summary>
		/// Clones the current object.
		/// </summary>
		/// <returns></returns>
		public override AxisLimits OnClone()
		{
			return new BipolarAxisLimits( positiveValue, AxisLimitOrigin.Autoscale, UserObject, PostFix );
		}
		/// <summary>
		/// Copy with new stop value.
		/// </summary>
		/// <param name="newMax"></param>
		/// <param name="origin"></param>
		/// <returns></returns>
		public override AxisLimits Copy( float newMax, AxisLimitOrigin origin )
		{
			return new BipolarAxisLimits( newMax, origin, UserObject, PostFix );
		}
		/// <summary>
		/// Copy with new post fix.
		/// </summary>
		/// <param name="postFix"></param>
		/// <returns></returns>
		public override AxisLimits Copy( string postFix )
		{
			return new BipolarAxisLimits( StopValue, Origin, UserObject, postFix );
		}
		/// <summary>
		/// Writes the xml attributes.
		/// </summary>
		/// <param name="list"></param>
		protected override void AttachXmlAttributes( IList<Attribute> list )
		{
			base.AttachXmlAttributes( list );
			list.Add( Attribute.Create( "pos", StopValue ) );
		}
	}
}
