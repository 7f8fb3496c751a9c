namespace PRIROLOR.Platform.Presentation.Contour
{
	using System.Windows;

	/// <summary>
	/// Represents a size in pixel units.
	/// </summary>
	public struct PixelSize
	{
    private int width;
    private int height;

		/// <summary>
		/// Initializes a new instance of the <see cref="PixelSize"/> struct.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		public PixelSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Gets the width.
		/// </summary>
		/// <value>The width.</value>
		public int Width { get { return this.width; } }

		/// <summary>
		/// Gets the height.
		/// </summary>
		/// <value>The height.</value>
		public int Height { get { return this.height; } }

		/// <summary>
		/// Gets the area.
		/// </summary>
		/// <value>The area.</value>
		public int Area { get { return this.width * this.height; } }

		/// <summary>
		/// Returns a pixel size based on an operation on the current pixel size.
		/// </summary>
		/// <param name="x">The amount to adjust the size horizontally.</param>
		/// <param name="y">The amount to adjust the size vertically.</param>
		/// <returns></returns>
		public PixelSize Inflate(int x, int y)
		{
			// Negative amounts shrink the size. The result is not clamped, so it can become
			// negative.
			return new PixelSize(this.width + x, this.height + y);
		}

		/// <summary>
		/// Gets a value indicating whether this instance is empty.
		/// </summary>
		/// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
		public bool IsEmpty
		{
			// Only an exact zero counts as empty. A negative dimension does not, unlike
			// PixelRect.IsEmpty.
			get { return this.width == 0 || this.height == 0; }
		}

		/// <summary>
		/// Gets the empty pixel size.
		/// </summary>
		/// <value>The empty.</value>
		public static PixelSize Empty
		{
			get { return new PixelSize(0, 0); }
		}

		private static bool Equals(PixelSize x, PixelSize y)
		{
			return x.Width == y.Width && x.Height == y.Height;
		}

		/// <summary>
		/// Creates a string representation of this object based on the current culture.
		/// </summary>
		/// <returns>A string representation of this object.</returns>
		public override string ToString()
		{
			return string.Format("{0} ({1}x{2})", base.ToString(), Width, Height);
		}

		public Int32Size ToInt32Size()
		{
			return new Int32Size(this.Width, this.Height);
		}
	}
}
