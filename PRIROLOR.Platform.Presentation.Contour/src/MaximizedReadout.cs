/*
 * A WPF control that derives two opacities, one for text and one for fill, from a single combined
 * value that ScrollOpasity steps through the range -1 to 1. Setting CombinedOpacity recomputes
 * both derived values, and each setter raises PropertyChanged only when its value actually
 * changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class MaximizedReadout : Control, INotifyPropertyChanged
	{
		static MaximizedReadout()
		{
			DefaultStyleKeyProperty.OverrideMetadata( typeof( MaximizedReadout ), new FrameworkPropertyMetadata( typeof( MaximizedReadout ) ) );
		}

		private double combinedOpacity = 0;
		private double fillOpacity = double.NaN;
		private double textOpacity = double.NaN;

		public MaximizedReadout()
		{
			// With combined opacity 0, text starts at 1.0 and fill at 0.0.
			this.textOpacity = GetTextOpacity( this.combinedOpacity );
			this.fillOpacity = GetFillOpacity( this.combinedOpacity );
		}


		#region INotifyPropertyChanged implementation

		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged( String propertyName )
		{
			if( PropertyChanged != null )
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
		}

		#endregion


		#region Properties

		public double FillOpacity {
			get { return this.fillOpacity; }
			private set {
				if( value == this.fillOpacity )
					return;

				this.fillOpacity = value;

				this.NotifyPropertyChanged( "FillOpacity" );
			}
		}

		public double TextOpacity {
			get { return this.textOpacity; }
			private set {
				if( value == this.textOpacity )
					return;

				this.textOpacity = value;

				this.NotifyPropertyChanged( "TextOpacity" );
			}
		}

		public double CombinedOpacity {
			get { return this.combinedOpacity; }
			set {
				if( value == this.combinedOpacity )
					return;

				this.combinedOpacity = value;

				// The derived notifications fire before the CombinedOpacity notification.
				this.TextOpacity = GetTextOpacity( this.combinedOpacity );
				this.FillOpacity = GetFillOpacity( this.combinedOpacity );

				this.NotifyPropertyChanged( "CombinedOpacity" );
			}
		}

		private static double GetTextOpacity( double combinedOpacity )
		{
			// Negative values fade the text, so -0.4 gives 0.6. The 0.1 floor keeps the text
			// visible at -1.
			var abs = combinedOpacity < 0 ? ( 1.0 - Math.Abs( combinedOpacity ) ) : 1.0;

			return ValidateOpacity( abs, 0.1 );
		}
		private static double GetFillOpacity( double combinedOpacity )
		{
			// Only positive values raise the fill: 0.3 gives 0.3, and any negative value gives 0.
			var abs = Math.Max( 0.0, combinedOpacity );

			return ValidateOpacity( abs );
		}

		private static double ValidateOpacity( double opacity, double min = 0.0 )
		{
			if( opacity < min )
				return min;

			if( opacity > 1.0 )
				return 1.0;

			return opacity;
		}

		#endregion


		public void ScrollOpasity( int dir )
		{
			double newval = this.combinedOpacity;
			// Positive dir lowers the value. For example, 0.98 with dir 0 becomes 1.03 and is
			// clamped to 1.
			if( dir > 0 ) newval -= 0.05;
			else newval += 0.05;
			if( newval > 1 ) newval = 1;
			if( newval < -1 ) newval = -1;

			this.CombinedOpacity = newval;
		}

	}
}
