/*
 * VisibilityConverter turns a bool into a Visibility, with options read from a string parameter. A
 * non-string parameter is ignored.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public static class VisibilityConverter
	{
		public static Visibility ParseParameter( bool visible , object parameter )
		{
			bool BoolCollapse = false;
			bool isInverse = false;
			if ( parameter != null && parameter.GetType() == typeof( string ) ) {
				string Option = (string)parameter;
				if ( !string.IsNullOrEmpty( Option ) ) {
					// The checks are case-insensitive substring matches, so both can apply, e.g.
					// "Inverse,Collapse" with true gives Collapsed.
					if ( Option.ToLower().Contains( "collapse" ) ) {
						BoolCollapse = true;
					}
					if ( Option.ToLower().Contains( "inverse" ) ) {
						isInverse = true;
					}
				}
			}
			if ( isInverse ) {
				visible = !visible;
			}
			if ( visible ) {
				return Visibility.Visible;
			}
			else {
				// Hidden keeps the element's layout space, while Collapsed frees it.
				if ( BoolCollapse ) {
					return Visibility.Collapsed;
				}
				else {
					return Visibility.Hidden;
				}
			}
		}
	}
}
