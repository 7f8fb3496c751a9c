namespace PRIROLOR.Platform.Presentation.Contour
{
	using System.Windows;

	/// <summary>
	/// Represents a rectangle with int coordinates and size.
	/// </summary>
	public struct PixelRect
	{
    private int x;
    private int y;
    private int width;
    private int height;
			
		/// <summary>
		/// Initializes a new instance of the <see cref="PixelRect"/> struct.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		public PixelRect(int x, int y, int width, int height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Gets the x-coordinate of the upper left corner of the rectangle.
		/// </summary>
		/// <value>The x.</value>
		public int X { get { return this.x; } }

		/// <summary>
		/// Gets the y-coordinate of the upper left corner of the rectangle.
		/// </summary>
		/// <value>The y.</value>
		public int Y { get { return this.y; } }

		/// <summary>
		/// Gets the width of the rectangle.
		/// </summary>
		/// <value>The width.</value>
		public int Width { get { return this.width; } }

		/// <summary>
		/// Gets the height of the rectangle.
		/// </summary>
		/// <value>The height.</value>
		public int Height { get { return this.height; } }

		/// <summary>
		/// Gets the x-coordinate of the left edge of the rectangle.
		/// </summary>
		/// <value>The left.</value>
		public int Left { get { return this.X; } }

		/// <summary>
		/// Gets the y-coordinate of the top edge of the rectangle.
		/// </summary>
		/// <value>The top.</value>
		public int Top { get { return this.Y; } }

		/// <summary>
		/// Gets the x-coordinate of the right edge of the rectangle.
		/// </summary>
		/// <value>The right.</value>
		public int Right { get { return this.X + this.Width; } }

		/// <summary>
		/// Gets the y-coordinate of the bottom edge of the rectangle.
		/// </summary>
		/// <value>The bottom.</value>
		public int Bottom { get { return this.Y + this.Height; } }

		/// <summary>
		/// Gets a value indicating whether this instance is empty.
		/// </summary>
		/// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
		public bool IsEmpty
		{
			// A negative width or height also counts as empty.
			get { return this.Width <= 0 || this.Height <= 0; }
		}

		/// <summary>
		/// Converts a <see cref="PixelRect"/> to an <see cref="Int32Rect"/>.
		/// </summary>
		/// <returns>The equivalent <see cref="Int32Rect"/>.</returns>
		public static explicit operator Int32Rect(PixelRect rect)
		{
			return new Int32Rect(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Both edges are included, so a point at Right or Bottom counts as inside, unlike a
		/// half-open rectangle.
		/// </summary>
		public bool Contains(PixelPoint p)
		{
			if(p.X < this.Left)
			{
				return false;
			}
			if(p.X > this.Right)
			{
				return false;
			}
			if(p.Y < this.Top)
			{
				return false;
			}
			if(p.Y > this.Bottom)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gets the empty pixel rect.
		/// </summary>
		/// <value>The empty.</value>
		public static PixelRect Empty
		{
			get { return new PixelRect(0, 0, 0, 0); }
		}

		private static bool Equals(PixelRect r1, PixelRect r2)
		{
			// Compares width with r2.width, the field behind r2.Width, so this is the same as
			// comparing all four properties.
			return r1.X == r2.X && r1.Y == r2.Y && r1.Width == r2.width && r1.Height == r2.Height;
		}

		/// <summary>
		/// Creates a string representation of this object based on the current culture.
		/// </summary>
		/// <returns>A string representation of this object.</returns>
		public override string ToString()
		{
			return string.Format("{0} ({1}, {2}) ({3}, {4})", base.ToString(), X, Y, Width, Height);
		}
	}
}
