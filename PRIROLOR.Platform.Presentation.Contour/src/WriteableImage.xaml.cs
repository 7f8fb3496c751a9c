using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Draws a single bitmap source stretched over the element's layout size. The bitmap is 4 bytes
	/// per pixel, Bgra32 or Bgr32 depending on HasAlphaChannel.
	/// </summary>
	public class WriteableImage : FrameworkElement
	{
        #region Public static members
        public static DependencyProperty BitmapScalingModeProperty;
        public static BitmapScalingMode DefaultBitmapScalingMode = BitmapScalingMode.NearestNeighbor;

        /// <summary>
        /// Changing BitmapScalingMode goes through OnBitmapScalingModeChanged, which copies the
        /// value onto the RenderOptions attached property that WPF reads when scaling.
        /// </summary>
        static WriteableImage()
        {
            // Register a dependency property with the specified property name, property type, owner type,
            // and property metadata, and with no validation callback. A default value is also given in the property
            // metadata.
            BitmapScalingModeProperty = DependencyProperty.Register(
                nameof(BitmapScalingMode),
                typeof(BitmapScalingMode),
                typeof(WriteableImage),
                new PropertyMetadata(DefaultBitmapScalingMode, OnBitmapScalingModeChanged));

            // Makes an implicit style keyed by this type apply to the element.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(WriteableImage),
                new FrameworkPropertyMetadata(typeof(WriteableImage)));
        }

		#endregion Public static members

        #region Private members

		private bool hasAlphaChannel = true;
		private bool newSourceWhenResized = true;

		#endregion Private members

		public WriteableImage()
		{
			// Logical simplification: Pixel boundaries are at whole numbers values and pixel coordinate of the top-left corner equals
			// logical (*WPF*) position at which the pixel is painted. Rounding of position will cause that visually glitchy.

			UseLayoutRounding = true;

			// Aliased edges and nearest-neighbour scaling keep each bitmap pixel a hard-edged
			// block when the bitmap is stretched to the layout size.
			RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
			RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
		}

		#region Public properties and methods

        public BitmapScalingMode BitmapScalingMode
        {
            get
            {
                return (BitmapScalingMode)GetValue(BitmapScalingModeProperty);
            }

            set
            {
                SetValue(BitmapScalingModeProperty, value);
            }
        }

        /// <summary>
        /// The RenderOptions attached value, not this property, is what takes effect when the image
        /// is drawn.
        /// </summary>
        private static void OnBitmapScalingModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetValue(RenderOptions.BitmapScalingModeProperty, e.NewValue);
        }

        public static bool IsDefaultUsingInterpolation
        {
            get
            {
                return DefaultBitmapScalingMode != BitmapScalingMode.NearestNeighbor;
            }
        }

		#endregion Public properties and methods

		/// <summary>
		/// Sizes the bitmap to the layout's pixel size, capped below 4096x2160. An empty pixel size
		/// makes InitializeSource return before touching the current source.
		/// </summary>
		internal void PreMeasure(Size availableSize)
		{
			if (NewSourceWhenResized == true)
			{
				InitializeSource(Screen.GetPixelSizeOrEmpty(availableSize, this), false);
			}
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);

			DrawImage(drawingContext, this.Source, this.ActualWidth, this.ActualHeight);
		}

		internal void DrawImage(DrawingContext drawingContext, double width, double height)
		{
			DrawImage(drawingContext, this.Source, width, height);
		}

		/// <summary>
		/// Draws nothing for a null source or a NaN, zero or negative size. Otherwise the whole
		/// bitmap is stretched into the rectangle at 0,0, whatever its pixel count.
		/// </summary>
		internal static void DrawImage(DrawingContext drawingContext, ImageSource imageSource, double width, double height)
		{
			if (imageSource == null)
			{
				return;
			}

			if (double.IsNaN(width))
			{
				return;
			}

			if (double.IsNaN(height))
			{
				return;
			}

			if (width <= 0.0d)
			{
				return;
			}

			if (height <= 0.0d)
			{
				return;
			}

			drawingContext.DrawImage(imageSource, new Rect(0, 0, width, height));
		}

		#region S

		internal ImageSource Source
		{
			get
			{
				return this.source;
			}
		}

		/// <summary>
		/// Returns 0 when there is no source or the source is not a WriteableBitmap.
		/// </summary>
		public int BitmapPixelWidth
		{
			get
			{
				if (this.Source == null)
				{
					return 0;
				}

				var writeableSource = this.Source as WriteableBitmap;

				if (writeableSource == null)
				{
					return 0;
				}

				return writeableSource.PixelWidth;
			}
		}

		public int BitmapPixelHeight
		{
			get
			{
				if (this.Source == null)
				{
					return 0;
				}

				var writeableSource = this.Source as WriteableBitmap;

				if (writeableSource == null)
				{
					return 0;
				}

				return writeableSource.PixelHeight;
			}
		}

		/// <summary>
		/// Keeps the existing bitmap when its size already matches, so repeated layout passes at
		/// one size neither reallocate nor lose its pixels. Otherwise the source is replaced, and
		/// an out-of-range size or a failed allocation leaves it null. The result is true on every
		/// path.
		/// </summary>
		public bool InitializeSource(int pixelWidth, int pixelHeight, bool dataSized)
		{
			bool ok = false;

			var writeableSource = this.Source as WriteableBitmap;

			if (writeableSource != null)
			{
				if (writeableSource.PixelHeight == pixelHeight && writeableSource.PixelWidth == pixelWidth)
				{
					ok = true;
				}
			}

			if (!ok)
			{
				// The limits are exclusive: a width of 4096 or a height of 2160 gets no bitmap.
				// dataSized lifts the cap.
				int maxX = 4096;
				int maxY = 2160;

				if (dataSized)
				{
					maxX = int.MaxValue;
					maxY = int.MaxValue;
				}

				WriteableBitmap source = null;

				if (pixelWidth > 0 && pixelHeight > 0 && pixelWidth < maxX && pixelHeight < maxY)
				{
					// Giving the bitmap the screen DPI lines its pixels up with device pixels
					// under layout rounding.
					var dpi = Screen.GetScreenDPI(this);

					// Both formats take 4 bytes per pixel, so 1920x1080 needs 8,294,400 bytes.
					var format = this.HasAlphaChannel == true ? PixelFormats.Bgra32 : PixelFormats.Bgr32;

					// A failed allocation becomes a null source, which OnRender skips, instead of
					// an exception inside WPF layout.
					try
					{
						source = new WriteableBitmap(pixelWidth, pixelHeight, dpi.Horizontal, dpi.Vertical, format, null);
					}
					catch (System.Runtime.InteropServices.COMException)
					{
						//N4G 666075 We sometimes get out of memory exception. I dont know what the reason might be but I think a null source will handle it pretty well and will avoid a system crash.

						source = null;
					}
					catch (OutOfMemoryException)
					{
						// N4G defect: 669503
						// Also catch this one so that the exception does not bubble to WPF for handling.

						source = null;
					}
				}

				this.source = source;
			}

			return true;
		}

		public bool InitializeSource(PixelSize pixelSize, bool dataSized)
		{
			if (pixelSize.IsEmpty == true)
			{
				return false;
			}

			return InitializeSource(pixelSize.Width, pixelSize.Height, dataSized);
		}

		private ImageSource source;

		/// <summary>
		/// Affects only bitmaps created later. A same-size InitializeSource keeps the old bitmap in
		/// its old format.
		/// </summary>
		public bool HasAlphaChannel
		{
			get
			{
				return this.hasAlphaChannel;
			}

			set
			{
				if (value == this.hasAlphaChannel)
				{
					return;
				}

				this.hasAlphaChannel = value;
			}
		}

		/// <summary>
		/// When false, PreMeasure leaves the source alone, and sizing is up to InitializeSource or
		/// SetSource callers.
		/// </summary>
		public bool NewSourceWhenResized
		{
			get
			{
				return this.newSourceWhenResized;
			}

			set
			{
				if (value == this.newSourceWhenResized)
				{
					return;
				}

				this.newSourceWhenResized = value;
			}
		}

		/// <summary>
		/// Same size limits and failure handling as InitializeSource, but the bitmap is only
		/// returned, not installed.
		/// </summary>
		public WriteableBitmap CreateSource(int pixelWidth, int pixelHeight, bool dataSized)
		{
			int maxX = 4096;
			int maxY = 2160;

			if (dataSized)
			{
				maxX = int.MaxValue;
				maxY = int.MaxValue;
			}

			WriteableBitmap source = null;

			if (pixelWidth > 0 && pixelHeight > 0 && pixelWidth < maxX && pixelHeight < maxY)
			{
				var dpi = Screen.GetScreenDPI(this);

				var format = this.HasAlphaChannel == true ? PixelFormats.Bgra32 : PixelFormats.Bgr32;

				try
				{
					source = new WriteableBitmap(pixelWidth, pixelHeight, dpi.Horizontal, dpi.Vertical, format, null);
				}
				catch (System.Runtime.InteropServices.COMException)
				{
					//N4G 666075 We sometimes get out of memory exception. I dont know what the reason might be but I think a null source will handle it pretty well and will avoid a system crash.

					source = null;
				}
				catch (OutOfMemoryException)
				{
					// N4G defect: 669503
					// Also catch this one so that the exception does not bubble to WPF for handling.

					source = null;
				}
			}

			return source;
		}

		public WriteableBitmap CreateSource(PixelSize pixelSize, bool dataSized)
		{
			if (pixelSize.IsEmpty == true)
			{
				return null;
			}

			return CreateSource(pixelSize.Width, pixelSize.Height, dataSized);
		}

		/// <summary>
		/// Does not request a redraw; the new source shows at the next render pass. A null source
		/// draws nothing.
		/// </summary>
		public void SetSource(WriteableBitmap source)
		{
			this.source = source;
		}

		#endregion S
	}
}
