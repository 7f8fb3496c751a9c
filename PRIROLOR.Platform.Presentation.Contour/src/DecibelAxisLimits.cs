using System;
using System.Collections.Generic;
using Perception.Core;
using PRIROLOR.Platform.Presentation.Contour;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Represents the axis limits for a decibel axis.
	/// </summary>
	public class DecibelAxisLimits : LinearAxisLimits
	{
		/// <summary>
		/// The reference is the level that corresponds to 0 dB. Conversions return NaN when it is
		/// not a positive number.
		/// </summary>
		private readonly float reference = 1f;
		/// <summary>
		/// When true, the 10·log10 factor is used (power quantities); otherwise the 20·log10 factor
		/// is used (amplitude quantities).
		/// </summary>
		private readonly bool isPower;
		/// <summary>
		/// Creates a default instance.
		/// </summary>
		public DecibelAxisLimits()
		{
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="maxValue"></param>
		/// <param name="range"></param>
		/// <param name="reference"></param>
		/// <param name="isPower"></param>
		/// <param name="origin"></param>
		/// <param name="userObject"></param>
		/// <param name="postFix"></param>
		public DecibelAxisLimits( float maxValue, float range, float reference, bool isPower, AxisLimitOrigin origin, object userObject, string postFix )
			: base( maxValue - range, maxValue, origin, userObject, postFix )
		{
			this.reference = reference;
			this.isPower = isPower;
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="maxValue"></param>
		/// <param name="range"></param>
		/// <param name="reference"></param>
		/// <param name="origin"></param>
		/// <param name="userObject"></param>
		/// <param name="postFix"></param>
		public DecibelAxisLimits( float maxValue, float range, float reference, AxisLimitOrigin origin, object userObject, string postFix )
			: this( maxValue, range, reference, false, origin, userObject, postFix )
		{
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="maxValue"></param>
		/// <param name="range"></param>
		/// <param name="reference"></param>
		/// <param name="origin"></param>
		/// <param name="userObject"></param>
		public DecibelAxisLimits( float maxValue, float range, float reference, AxisLimitOrigin origin, object userObject )
			: this( maxValue, range, reference, origin, userObject, null )
		{
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="maxValue"></param>
		/// <param name="range"></param>
		/// <param name="reference"></param>
		/// <param name="origin"></param>
		public DecibelAxisLimits( float maxValue, float range, float reference, AxisLimitOrigin origin )
			: this( maxValue, range, reference, origin, null )
		{
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="reference"></param>
		/// <param name="postFix"></param>
		/// <param name="isPower"></param>
		public DecibelAxisLimits( float reference, string postFix, bool isPower )
			: this( float.NaN, float.NaN, reference, isPower, AxisLimitOrigin.Initial, null, postFix )
		{
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="reference"></param>
		/// <param name="postFix"></param>
		public DecibelAxisLimits( float reference, string postFix )
			: this( reference, postFix, false )
		{
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="reference"></param>
		public DecibelAxisLimits( float reference )
			: this( reference, null )
		{
		}

		/// <summary>
		/// Restores "ref" and "isPower"; the start, step and length come from the linear base
		/// attributes.
		/// </summary>
		internal DecibelAxisLimits( IEnumerable<Attribute> attributes )
			: base( attributes )
		{
			var last = new AttributeCollection( attributes );
			float f;
			if( last.TryParse( "ref", out f ) )
				reference = f;
			bool flag;
			if( last.TryParse( "isPower", out flag ) )
				isPower = flag;
		}
		/// <summary>
		/// Represents the reference.
		/// </summary>
		public float Reference
		{
			get { return reference; }
		}
		/// <summary>
		/// Flags that decibel descripes power.
		/// </summary>
		public bool IsPower
		{
			get { return isPower; }
		}
		/// <summary>
		/// Converts the value to decibel.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="isPower"></param>
		/// <param name="reference"></param>
		/// <returns></returns>
		public static float TodB( float value, bool isPower, float reference )
		{
			if( !value.IsNumber() )
				return float.NaN;
			if( !reference.IsNumber() )
				return float.NaN;
			// A logarithm needs a positive ratio, so zero or negative values or references return
			// NaN instead of throwing.
			if( value <= 0.0 || reference <= 0.0 )
				return float.NaN;
			double factor = isPower ? 10f : 20f;
			// With a reference of 1, a value of 10 gives 20 dB for amplitude and 10 dB for power.
			// A value of 2 gives about 6.02 dB for amplitude and 3.01 dB for power.
			return (float)( factor * Math.Log10( value / reference ) );
		}
		/// <summary>
		/// Converts the value in decibel.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="reference"></param>
		/// <returns></returns>
		public static float TodB( float value, float reference )
		{
			return TodB( value, false, reference );
		}
		/// <summary>
		/// Convertes the value to decibel.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="isPower"></param>
		/// <param name="reference"></param>
		/// <param name="dBValue"></param>
		/// <returns></returns>
		public static bool TryTodB( float value, bool isPower, float reference, out float dBValue )
		{
			dBValue = DecibelAxisLimits.TodB( value, isPower, reference );
			return !float.IsNaN( dBValue );
		}
		/// <summary>
		/// Convertes from decibel to absolute value.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="isPower"></param>
		/// <param name="reference"></param>
		/// <returns></returns>
		public static float FromdB( float value, bool isPower, float reference )
		{
			if( !value.IsNumber() )
				return float.NaN;
			if( !reference.IsNumber() )
				return float.NaN;
			// A negative decibel value is valid here; only the reference must be positive.
			if( reference <= 0.0 )
				return float.NaN;
			double factor = isPower ? 10f : 20f;
			// With a reference of 1, 20 dB for amplitude gives 10, and 20 dB for power gives 100.
			return (float)( reference * Math.Pow( 10.0, value / factor ) );
		}
		/// <summary>
		/// Convertes from decibel to absolute value.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="reference"></param>
		/// <returns></returns>
		public static float FromdB( float value, float reference )
		{
			return FromdB( value, false, reference );
		}
		/// <summary>
		/// Convertes from decibel to absolute value.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="isPower"></param>
		/// <param name="reference"></param>
		/// <param name="absValue"></param>
		/// <returns></returns>
		public static bool TryFromdB( float value, bool isPower, float reference, out float absValue )
		{
			absValue = DecibelAxisLimits.FromdB( value, isPower, reference );
			return !float.IsNaN( absValue );
		}
		/// <summary>
		/// Returns the autoscale settings.
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="useLevel"></param>
		/// <returns></returns>
		public override AxisLimits AutoScale( IGraphDataCollection dataCollection, bool useLevel )
		{
			RangeSingle range;
			// Works on absolute data values. Only the top of the range is converted to dB before
			// the span is chosen.
			if( !GraphDataCollection.TryGetRange( dataCollection, useLevel, out range ) )
				return this;
			float startValue;
			// If the data maximum cannot be expressed in dB (for example, it is zero or negative),
			// the axis is left unchanged.
			if( !TryTodB( range.Stop, IsPower, Reference, out startValue ) )
				return this;
			if( AlternativeAction )
			{
				float val;
				if( !TryTodB( range.Start, IsPower, Reference, out val ) )
					val = startValue - 80f;
				return Create( val, startValue, AxisLimitOrigin.Autoscale );
			}
			// The top is rounded up to a nice dB value first. The span below it is then measured
			// in whole decades from the absolute equivalent of that top.
			startValue = Rounding.MakeNiceLin( startValue, 1 );
			float rangeStart = range.Start;
			float absoluteStartValue = FromdB( startValue, IsPower, Reference );
			float decades;
			if( !LogarithmicAxisLimits.NiceDecades( rangeStart, absoluteStartValue, out decades ) )
				decades = 4f;
			float factor = IsPower ? 10f : 20f;
			// Each decade is worth 20 dB for amplitude and 10 dB for power. For example, 3 decades
			// below a 100 dB top gives 40 dB.
			float newStart = startValue - factor * decades;
			return Create( newStart, startValue, AxisLimitOrigin.Autoscale );
		}
		/// <summary>
		/// Returns the axis limits for the manual axis settings.
		/// </summary>
		/// <param name="startValue"></param>
		/// <param name="stopValue"></param>
		/// <returns></returns>
		public override AxisLimits SetRange( float startValue, float stopValue )
		{
			// Only the span's magnitude is kept, and stopValue is always treated as the top of the
			// axis.
			float range = Math.Abs( stopValue - startValue );
			return new DecibelAxisLimits( stopValue, range, Reference, IsPower, AxisLimitOrigin.Scroll, UserObject, PostFix );
		}
		/// <summary>
		/// Normalized the given array of values to the range start and stop value.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="tickValues"></param>
		/// <returns></returns>
		public override bool NormalizeValues( float[] source, bool tickValues )
		{
			// Tick positions are already in dB, so they are mapped linearly.
			if( tickValues )
				return Normalize.Array( source, StartValue, StopValue );
			float factor = IsPower ? 10f : 20f;
			// Data values are absolute, so the dB span is expressed in decades: 60 dB of amplitude
			// is 3 decades.
			float val = Range / factor;
			if( !val.IsNumber() )
				return false;
			float absoluteStopValue = FromdB( StopValue, IsPower, Reference );
			// The absolute value of the top dB limit anchors the logarithmic mapping.
			return Normalize.ArrayLog( source, absoluteStopValue, val );
		}

		/// <summary>
		/// Inverts the given array of values normalized by <see cref="M:PRIROLOR.Platform.Presentation.Contour.AxisLimits.NormalizeValues(System.Single[],System.Boolean)" />
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public override bool InverseNormalizedValues( float[] source )
		{
			float factor = IsPower ? 10f : 20f;
			float val = Range / factor;
			if( !val.IsNumber() )
				return false;
			float startAbsValue = FromdB( StopValue, IsPower, Reference );
			return Normalize.InverseArrayLog( source, startAbsValue, val );
		}
		/// <summary>
		/// Returns the axis type.
		/// </summary>
		public override AxisType AxisType
		{
			get { return AxisType.Decibel; }
		}
		/// <summary>
		/// Creates a new instance
		/// </summary>
		/// <param name="start"></param>
		/// <param name="stop"></param>
		/// <param name="origin"></param>
		/// <returns></returns>
		protected override AxisLimits Create( float start, float stop, AxisLimitOrigin origin )
		{
			// This converts from start/stop to the top-plus-span form that the constructor
			// expects.
			return new DecibelAxisLimits( stop, stop - start, Reference, IsPower, origin, UserObject, PostFix );
		}
		/// <summary>
		/// Writes the xml attributes.
		/// </summary>
		/// <param name="list"></param>
		protected override void AttachXmlAttributes( IList<Attribute> list )
		{
			base.AttachXmlAttributes( list );
			// These attributes duplicate the linear start, step and length values in the
			// top-plus-span form.
			list.Add( Attribute.Create( "max", StopValue ) );
			list.Add( Attribute.Create( "range", Range ) );
			list.Add( Attribute.Create( "ref", Reference ) );
			list.Add( Attribute.Create( "isPower", IsPower ) );
		}
		/// <summary>
		/// Validates the given value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public override float ValidateValue( float value )
		{
			float dBValue;
			// Incoming absolute values are returned in dB. Values that have no dB equivalent
			// become NaN.
			if( !TryTodB( value, IsPower, Reference, out dBValue ) )
				return float.NaN;
			return dBValue;
		}
		/// <summary>
		/// Validates whether the new value can be used for a new stop value of the axis limits
		/// regarding the current hold value.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="holdValue"></param>
		/// <returns></returns>
		public override bool ValidateScaleDown( float value, float holdValue )
		{
			float newValue;
			if( !TryTodB( value, IsPower, Reference, out newValue ) )
				return false;
			float oldValue;
			if( !TryTodB( holdValue, IsPower, Reference, out oldValue ) )
				return false;
			// The new stop value is accepted only if it lies more than 10 dB below the held value.
			return newValue < oldValue - 10f;
		}
		/// <summary>
		/// Validates the unit for the given post fix.
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="postfix"></param>
		/// <returns></returns>
		public override string ValidateUnit( string unit, string postfix )
		{
			// The unit text includes the reference, in the form "dB/<reference unit>" or
			// "dB<postfix>/<reference unit>".
			string settings = FloatingPointString.Format( reference, 1, unit );
			if( string.IsNullOrEmpty( postfix ) )
				return "dB/" + settings;
			return "dB" + postfix + "/" + settings;
		}
		/// <summary>
		/// Clones the current object.
		/// </summary>
		/// <returns></returns>
		public override AxisLimits OnClone()
		{
			return Create( StartValue, StopValue, Origin );
		}
		/// <summary>
		/// Copy with new stop value.
		/// </summary>
		/// <param name="newMax"></param>
		/// <param name="origin"></param>
		/// <returns></returns>
		public override AxisLimits Copy( float newMax, AxisLimitOrigin origin )
		{
			// The start value stays fixed and only the top moves, so the span grows or shrinks by
			// the same amount.
			return new DecibelAxisLimits( newMax, newMax - StartValue, Reference, IsPower, origin, UserObject, PostFix );
		}
		/// <summary>
		/// Copy with new post fix.
		/// </summary>
		/// <param name="postFix"></param>
		/// <returns></returns>
		public override AxisLimits Copy( string postFix )
		{
			return new DecibelAxisLimits( StopValue, Range, Reference, IsPower, Origin, UserObject, postFix );
		}
		/// <summary>
		/// Tests for equality.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals( object obj )
		{
			if( ! ( obj is DecibelAxisLimits ) )
				return false;
			if( ReferenceEquals( this, obj ) )
				return true;
			var last = (DecibelAxisLimits)obj;
			if( last.StopValue == StopValue && last.Range == Range && ( last.Reference == Reference && last.Origin == Origin ) )
				return string.Equals( last.PostFix, PostFix );
			return false;
		}
		/// <summary>
		/// Returns the hash value.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return StopValue.GetHashCode() ^ Range.GetHashCode();
		}

		/// <summary>
		/// Tries to get the standard reference by the unit.
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="reference"></param>
		/// <returns></returns>
		public static bool TryGetReference(string unit, out float reference)
		{
			// A reference of 1 is always assigned, so callers get a usable value even when false
			// is returned.
			reference = 1f;
			if (string.IsNullOrEmpty(unit))
			{
				return false;
			}

			// Matching is by exact string, so each spelling variant of a unit is listed
			// separately.
			if (unit == "Pa")
			{
				// Sound pressure is referenced to 20 µPa.
				reference = 20E-6f;
				return true;
			}

			if (unit == "m/s" || unit == "(m/s2).s" || unit == "(m/s²).s" || unit == "(m/s^2).s")
			{
				// This applies to velocity, including the acceleration-times-seconds spellings.
				reference = 1E-9f;
				return true;
			}

			if (unit == "m/s^2" || unit == "m/s²" || unit == "m/s2")
			{
				reference = 1E-6f;
				return true;
			}

			if (unit == "N")
			{
				reference = 5E-6f;
				return true;
			}

			if (unit == "W")
			{
				reference = 1E-12f;
				return true;
			}

			if (unit == "m^3/s" || unit == "m³/s" || unit == "m3/s")
			{
				reference = 20E-6f;
				return true;
			}

			if (unit == "Pa/(m^3/s)" || unit == "Pa/(m³/s)" || unit == "Pa/(m3/s)")
			{
				reference = 20E-6f;
				return true;
			}

			// For an unknown unit the reference stays at 1 and false is returned.
			return false;
		}
	}
}
