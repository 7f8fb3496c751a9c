using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;
using Drawing2D = System.Drawing.Drawing2D;

namespace Perception.PowerWizard
{
	/// <summary>
	/// Provides a circle with a rotating gap that can be used as a progress circle.
	/// </summary>
	public partial class CircleControl : UserControl
	{
        #region Members

		/// <summary>
		/// The arc is drawn at _angleStart until rotation first starts. After that it is drawn at
		/// _angleRotating, which advances by _angleStep on every timer tick.
		/// </summary>
		private bool _rotate;
		private Color _circleColor = Color.FromArgb( 58, 107, 155 );
		private int _circleThickness = 5;
		private readonly int _offset = 10;
		private int _angleStart = 274;
		private int _angleRotating = 270;
		private int _angleStep = 5;
		private bool _hasRotated;
		private int _animationSpeed = 200;
		/// <summary>
		/// Gap in degrees. The drawn arc sweeps 360 minus the gap, e.g. a gap of 10 gives a 350°
		/// arc.
		/// </summary>
		private int _gabSize = 10;
		private bool _busy;
		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why OnTimedEvent
		/// marshals to the UI thread.
		/// </summary>
		private readonly System.Timers.Timer _timer;
		private Bitmap _BackGroundBitmap = null;

		#endregion

        #region Public Members

		/// <summary>
		/// Gets or sets whether the control is rotating.
		/// </summary>
		[System.ComponentModel.DefaultValue( false )]
		[System.ComponentModel.Description( "Circle rotating" )]
		public bool Rotate
		{
			get
			{
				return _rotate;
			}
			set
			{
				_rotate = value;
				if ( _rotate )
					StartRotating();
				else
				    StopRotating();
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the color of the circle.
		/// </summary>
		[System.ComponentModel.DefaultValue( typeof( Color ), "58, 107, 155" )]
		[System.ComponentModel.Description( "The color of the circle" )]
		public Color CircleColor
		{
			get
			{
				return _circleColor;
			}
			set
			{
				_circleColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the thickness of the circle.
		/// </summary>
		[System.ComponentModel.DefaultValue( 5 )]
		[System.ComponentModel.Description( "The circle line thickness entered in pixels" )]
		public int CircleThickness
		{
			get
			{
				return _circleThickness;
			}
			set
			{
				_circleThickness = value;
                Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the angle step.
		/// </summary>
		/// <remarks>
		/// This is the step the rotating arc takes when rotating.
		/// </remarks>
		[System.ComponentModel.DefaultValue( 5 )]
		[System.ComponentModel.Description( "The angle step used during animation" )]
		public int AngleStep
		{
			get
			{
				return _angleStep;
			}
			set
			{
				_angleStep = value;
                Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the animation speed.
		/// </summary>
		/// <remarks>
		/// This is the speed the timer ticks in.
		/// </remarks>
		[System.ComponentModel.DefaultValue( 200 )]
		[System.ComponentModel.Description( "The animation speed in milliseconds" )]
		public int AnimationSpeed
		{
			get
			{
				return _animationSpeed;
			}
			set
			{
				// Zero and negative values are ignored, because System.Timers.Timer rejects an
				// Interval that is not greater than zero.
				if ( _animationSpeed != value )
					if ( value > 0 )
					{
						_animationSpeed = value;
						_timer.Interval = _animationSpeed;
                        Invalidate();
					}
			}
		}

		/// <summary>
		/// Gets or sets the angle the gap starts from.
		/// </summary>
		/// <remarks>
		/// This is the angle position of the there is no arc.
		/// </remarks>
		[System.ComponentModel.DefaultValue( 270 )]
		[System.ComponentModel.Description( "Angle position of the gab in the circle in degrees" )]
		public int AngleStart
		{
			get
			{
				return _angleStart;
			}
			set
			{
				_angleStart = value;
				// Resetting both fields makes the next paint use the new start angle, even after
				// an earlier rotation.
				_angleRotating = _angleStart;
                _hasRotated = false;
                Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the gap size of the animation circle.
		/// </summary>
		/// <remarks>
		/// <para>This is the gab size in degrees</para>
		/// <para>When rotating the full circle is 360 degrees</para>
		/// </remarks>
		[System.ComponentModel.DefaultValue( 180 )]
		[System.ComponentModel.Description( "Angle in degrees to define the size of the gab in the circle" )]
		public int GabSize
		{
			get
			{
				return _gabSize;
			}
			set
			{
				_gabSize = value;
                Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the contained image in the circle 
		/// </summary>
		[System.ComponentModel.Description( "The informative bitmap" )]
		public Bitmap BackGroundBitmap
		{
			get
			{
				return _BackGroundBitmap;
			}
			set
			{
				_BackGroundBitmap = value;
				Invalidate();
			}
		}

		#endregion

        #region Public Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CircleControl"/> class.
		/// </summary>
		public CircleControl()
		{
			InitializeComponent();
			_timer = new System.Timers.Timer( 100 );
			_timer.Elapsed += OnTimedEvent;
			_timer.Enabled = false;
			_timer.Stop();

			SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true );

			Disposed += CircleControl_Disposed;
		}

		#endregion

        #region Private Members

		private void CircleControl_Disposed( object sender, EventArgs e )
		{
			_timer.Dispose();
		}

		private void CircleControl_Paint( object sender, PaintEventArgs e )
		{
			var cPrevSmooth = e.Graphics.SmoothingMode;
			e.Graphics.SmoothingMode = Drawing2D.SmoothingMode.AntiAlias;

			// The circle fits the smaller side minus the margin on both sides, e.g. 280×278 gives
			// a 258 square at (10,10).
			int circleSize = Width - 2 * _offset;
			if ( Height < Width )
				circleSize = Height - 2 * _offset;
			var rect = new Rectangle( _offset, _offset, circleSize, circleSize );

			int angleSweep = 360 - _gabSize;
			// StartRotating sets _hasRotated and StopRotating never clears it, so a stopped circle
			// keeps its gap where it stopped.
			int angleStart = _hasRotated ? _angleRotating : _angleStart;

			using ( var pen = new Pen( _circleColor, _circleThickness ) )
				e.Graphics.DrawArc( pen, rect, angleStart, angleSweep );

			if ( _BackGroundBitmap != null )
			{
				// 0.707 ≈ 1/√2 gives the half side of the square inside the inner edge of the pen.
				// For example, size 258 and thickness 5 give (129 − 2) × 0.707 = 89, a 178 square
				// centred in the circle.
				int informativeSize = (int)( 0.707 * ( circleSize / 2 - _circleThickness / 2 ) );
				var InformativeBitmapRectangle = new Rectangle( (int)( _offset + ( 0.5 * circleSize - informativeSize ) ), (int)( _offset + ( 0.5 * circleSize - informativeSize ) ), 2 * informativeSize, 2 * informativeSize );
				using ( var BackgroundResizedBitmap = (Bitmap)ResizeImageKeepAspectRatio( _BackGroundBitmap, InformativeBitmapRectangle.Width, InformativeBitmapRectangle.Height ) )
				{
					// A null result means resizing failed, and the image is skipped for this paint.
					if ( BackgroundResizedBitmap != null )
						e.Graphics.DrawImage( BackgroundResizedBitmap, InformativeBitmapRectangle );
				}
			}
			e.Graphics.SmoothingMode = cPrevSmooth;
		}

		private Image ResizeImageKeepAspectRatio( Image source, int width, int height )
		{
			Image result = null;
			try
			{
				if ( source.Width != width || source.Height != height )
				{
					float sourceRatio = (float)source.Width / (float)source.Height;
					using ( var img = new Bitmap( width, height ) )
					{
						using ( var gfxImage = Graphics.FromImage( img ) )
						{
							gfxImage.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
							gfxImage.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
							gfxImage.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
							float downScaleFactor;
							var heightRatio = (float)source.Height / (float)height;
							var widthRatio = (float)source.Width / (float)width;
							// The larger ratio is used so both sides fit. For example, 400×200
							// into 178×178 gives ratios 2.25 and 1.12, which yields 178×89.
							if ( widthRatio > heightRatio )
								downScaleFactor = widthRatio;
							else
								downScaleFactor = heightRatio;
							var newWidth = (int)( source.Width / downScaleFactor );
							var newHeight = (int)( source.Height / downScaleFactor );
							if ( newWidth > width )
								newWidth = width;
							if ( newHeight > height )
								newHeight = height;
							var newX = 0;
							var newY = 0;
							// newX and newY are zero or negative, so the negated values centre the
							// image, e.g. (89 − 178) / 2 = −44 puts it 44 pixels down.
							if ( newWidth < width )
								newX = ( newWidth - width ) / 2;
							if ( newHeight < height )
								newY = ( newHeight - height ) / 2;
							gfxImage.DrawImage( source, -newX, -newY, newWidth, newHeight );
						}
						// A clone is returned because img is disposed when the using block ends.
						result = (Image)img.Clone();
					}
				}
				else
					result = (Image)source.Clone();
			}
			catch ( Exception )
			{
				// Any failure, including a zero source size or zero target size, yields null.
				result = null;
			}
			return result;
		}

		private void StartRotating()
		{
			_hasRotated = true;
			_timer.Enabled = true;
			_timer.Start();
		}

		private void StopRotating()
		{
			_timer.Enabled = false;
			_timer.Stop();
		}

		private void OnTimedEvent( object source, System.Timers.ElapsedEventArgs e )
		{
			// Angle state and Invalidate are touched only on the UI thread.
			UIInvokers.InvokeOnUI( this, () => { this.DoUpdateDrawing(); } );
		}

		private void DoUpdateDrawing()
		{
			if ( _busy )
				return;
			try
			{
				_busy = true;
				// The modulo keeps the angle in 0–359, e.g. 358 + 5 gives 3.
				_angleRotating = ( _angleRotating + _angleStep ) % 360;
				this.Invalidate();
			}
			finally
			{
				_busy = false;
			}
		}
		#endregion
	}
}
