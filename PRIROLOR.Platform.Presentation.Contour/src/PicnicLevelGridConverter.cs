/*
 * PicnicLevelGridConverter turns three float values into a star-sized GridLength. It runs the
 * first value through Normalize.ArrayLog with the third as the level. The string parameter
 * "inverse" gives one minus that result. Bound once plain and once with "inverse", two rows or
 * columns split the space, e.g. 0.3* and 0.7*.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class PicnicLevelGridConverter : IMultiValueConverter
	{
		object IMultiValueConverter.Convert( object[] values , Type targetType , object parameter , CultureInfo culture )
		{
			if ( values == null )
				return new GridLength( 0 );
			// A null array, a count other than three or any non-float value yields a zero-width
			// length.
			if ( values.Length != 3 )
				return new GridLength( 0 );
			Type typeOfFloat = typeof( float );
			if ( values[0].GetType() != typeOfFloat )
				return new GridLength( 0 );
			if ( values[1].GetType() != typeOfFloat )
				return new GridLength( 0 );
			if ( values[2].GetType() != typeOfFloat )
				return new GridLength( 0 );

			float MostPositionValue = (float)values[0];
			float MostNegativeValue = (float)values[1];
			float fPicnicLevel = (float)values[2];
			float[] fValues = { MostPositionValue };
			Normalize.ArrayLog( fValues , fPicnicLevel , 3 );
			// The match is exact and case-sensitive; any other parameter is ignored.
			if ( parameter != null && parameter.GetType() == typeof( string ) && parameter.Equals( "inverse" ) ) {
				fValues[0] = 1 - fValues[0];
			}
			return new GridLength( (double)fValues[0] , GridUnitType.Star );
		}

		Object[] IMultiValueConverter.ConvertBack( object value , Type[] targetTypes , object parameter , CultureInfo culture )
		{
			return null;
		}

	}
}
