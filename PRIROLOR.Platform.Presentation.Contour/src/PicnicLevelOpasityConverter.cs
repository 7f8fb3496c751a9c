/*
 * PicnicLevelOpasityConverter maps three float values to an opacity. It runs the first value
 * through Normalize.Array with the second and third, then never returns less than 0.4, so the
 * element stays partly visible.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class PicnicLevelOpasityConverter : IMultiValueConverter
	{
		object IMultiValueConverter.Convert( object[] values , Type targetType , object parameter , CultureInfo culture )
		{
			if ( values == null )
				return (float)0;
			// A null array, a count other than three or a non-float value yields zero.
			if ( values.Length != 3 )
				return (float)0;
			Type typeOfFloat = typeof( float );
			Type typeOfDouble = typeof( double );
			if ( values[0].GetType() != typeOfFloat )
				return (double)0;
			if ( values[1].GetType() != typeOfFloat )
				return (double)0;
			if ( values[2].GetType() != typeOfFloat )
				return (double)0;

			float ColorIntensityForOne = (float)values[0];
			float ColorIntensityForOpasity = (float)values[1];
			float fPicnicLevel = (float)values[2];
			float[] fValues = { ColorIntensityForOne };
			Normalize.Array( fValues , ColorIntensityForOpasity , fPicnicLevel );
			
			double fRet = fValues[0];
			// Results below 0.4 are raised, e.g. 0.1 becomes 0.4.
			if ( fRet < 0.4 ) {
				fRet = 0.4;
			}
			return fRet;
		}

		Object[] IMultiValueConverter.ConvertBack( object value , Type[] targetTypes , object parameter , CultureInfo culture )
		{
			return null;
		}

	}
}
