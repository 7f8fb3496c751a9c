/*
 * PicnicLevelConverter takes four bound values of types float, float, float and double. It runs
 * the first value through Normalize.ArrayLog, using the third as the level and 3 as the last
 * argument, then multiplies the result by the fourth. A null array, a wrong count or a wrong type
 * yields zero.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class PicnicLevelConverter : IMultiValueConverter
	{
		object IMultiValueConverter.Convert( object[] values , Type targetType , object parameter , CultureInfo culture )
		{
			if ( values == null )
				return (float)0;
			// Types are compared exactly, so a boxed double where a float is expected fails and
			// returns 0.
			if ( values.Length != 4 )
				return (float)0;
			Type typeOfFloat = typeof( float );
			Type typeOfDouble = typeof( double );
			if ( values[0].GetType() != typeOfFloat )
				return (double)0;
			if ( values[1].GetType() != typeOfFloat )
				return (double)0;
			if ( values[2].GetType() != typeOfFloat )
				return (double)0;
			if ( values[3].GetType() != typeOfDouble )
				return (double)0;

			float MostPositionValue = (float)values[0];
			float MostNegativeValue = (float)values[1];
			float fPicnicLevel = (float)values[2];
			double fTargetMax = (double)values[3];
			// ArrayLog takes an array, so the value is wrapped in one and the result is read back
			// from its first element.
			float[] fValues = { MostPositionValue };
			Normalize.ArrayLog( fValues , fPicnicLevel , 3 );
			return fValues[0] * fTargetMax;
		}

		Object[] IMultiValueConverter.ConvertBack( object value , Type[] targetTypes , object parameter , CultureInfo culture )
		{
			return null;
		}

	}
}
