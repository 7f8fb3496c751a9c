/*
 * Fixes the fill direction of VerticalFillGripperSerie to Up, so each segment between neighbouring
 * grippers is drawn with the LineToFillUp routines.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class TopVerticalFillGripperSerie : VerticalFillGripperSerie
	{
		public TopVerticalFillGripperSerie(string name, IList<IGripper> list, System.Windows.Media.Color fillColor, double fillOpasity) : base(name, list, fillColor, fillOpasity)
		{
		}

		protected override FillDirection GetFillDirection()
		{
			return FillDirection.Up;
		}
	}

}
