/*
 * Holds the level colours of a contour plot and maps a level index to the colour actually shown.
 * The constructors convert the incoming values through SetColors, keep the colour bar of those
 * first colours as the default, and open the clip range to the whole table. GetIntColor then
 * clamps the index, applies clipping and inversion in that order, and reads the colour array. The
 * Colorbar setter rewrites that array by interpolation without changing its length. Copies get
 * their own colour array but share the default colour bar array.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.IO;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// A colour table of a contour plot: the level index (0..Length-1) picks a colour. The table
    /// can be inversed and clipped to an index range, outside which levels get the
    /// outside-range colour (ClipWhite) or the end colours (ClipColorScale). The colour bar is
    /// the table as rows of (position 0..1, red, green, blue 0..1).
    /// </summary>
    public class ColorTable : IColorTable
    {
        /// <summary>
        /// Live-table count: both constructors add one and the finalizer subtracts one, so the
        /// count only drops once the garbage collector has finalized a table.
        /// </summary>
        private static int instanceCount;

        private uint[] colors;
        private double[,] defaultColorbar;
        private IndexRange clipRange;

        public ColorTable(long[] win32Colors, string name, uint cursorColor, uint outsideRangeColor)
        {
            ++instanceCount;
            this.Name = name;
            this.CursorColor = cursorColor;
            this.OutsideRangeColor = outsideRangeColor;
            // Must run first: the Colorbar and Length reads below both use the colour array that
            // SetColors creates, and it throws when given no colours, so Length is at least 1 from
            // here on.
            SetColors(win32Colors);
            // The getter builds a fresh array, so later SetColors calls or Colorbar writes leave
            // this default untouched.
            this.defaultColorbar = this.Colorbar;
            // A range of 0..Length-1 makes IsClipped false until ClipRange is narrowed.
            this.clipRange = new IndexRange(0, this.Length - 1);
        }

        public ColorTable(long[] win32Colors, string name, uint cursorColor)
            : this(win32Colors, name, cursorColor, ColorManager.GetIntColor(Colors.White))
        {
        }

        private ColorTable(ColorTable other)
        {
            ++instanceCount;
            this.Name = other.Name;
            this.CursorColor = other.CursorColor;
            this.OutsideRangeColor = other.OutsideRangeColor;
            // The colour array is cloned, so a Colorbar write on the copy leaves the source alone;
            // the default colour bar array is shared by reference.
            this.colors = (uint[])other.colors.Clone();
            this.defaultColorbar = other.defaultColorbar;
            this.IsInversed = other.IsInversed;
            this.ClipMode = other.ClipMode;
            this.clipRange = other.clipRange;
        }

        ~ColorTable()
        {
            --instanceCount;
        }

        public static int InstanceCount
        {
            get { return instanceCount; }
        }

        /// <summary>
        /// A table of the colours of the first pixel row of a PNG file, named after the file; null
        /// when the file cannot be read.
        /// </summary>
        public static IColorTable CreateFromFile(string path)
        {
            try
            {
                BitmapSource bitmap;
                using (var stream = File.OpenRead(path))
                {
                    // OnLoad decodes the image while the stream is open, so the bitmap stays
                    // usable after the using block; the Bgra32 conversion fixes four bytes per
                    // pixel in the order blue, green, red, alpha.
                    bitmap = new FormatConvertedBitmap(BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad), PixelFormats.Bgra32, null, 0);
                }
                int width = bitmap.PixelWidth;
                // Images narrower than two pixels yield null, like unreadable files.
                if (width < 2)
                    return null;
                var pixels = new byte[width * 4];
                // Only row 0 is copied; the stride is four bytes per pixel.
                bitmap.CopyPixels(new System.Windows.Int32Rect(0, 0, width, 1), pixels, width * 4, 0);
                var win32 = new long[width];
                for (int i = 0; i < width; i++)
                    win32[i] = pixels[i * 4 + 2] | (pixels[i * 4 + 1] << 8) | (pixels[i * 4] << 16);
                return new ColorTable(win32, Path.GetFileNameWithoutExtension(path), ColorManager.GetIntColor(Colors.White));
            }
            catch (IOException)
            {
                return null;
            }
            catch (NotSupportedException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        public string Name { get; private set; }

        public int Length
        {
            get { return this.colors.Length; }
        }

        public uint CursorColor { get; private set; }

        public uint OutsideRangeColor { get; set; }

        public bool IsInversed { get; set; }

        public bool IsClipped
        {
            // FullColorScale ignores the range; in other modes a range only counts as clipping
            // when it is narrower than the table. With Length 10, a range of 0..9 gives false and
            // 2..9 gives true.
            get { return this.ClipMode != ClipMode.FullColorScale && (this.clipRange.Start > 0 || this.clipRange.Stop < this.Length - 1); }
        }

        public ClipMode ClipMode { get; set; }

        public IndexRange ClipRange
        {
            get { return this.clipRange; }
            set
            {
                // Orders the two ends and clamps them into the table, so with Length 10 a value of
                // (12, 3) is stored as 3..9.
                int start = Math.Max(0, Math.Min(value.Start, value.Stop));
                int stop = Math.Min(this.Length - 1, Math.Max(value.Start, value.Stop));
                this.clipRange = new IndexRange(start, stop);
            }
        }

        /// <summary>
        /// The colour of the level index. With isDefault the plain table colour is given, else
        /// inversion and clipping apply.
        /// </summary>
        public uint GetIntColor(int index, bool isDefault = false)
        {
            // Out-of-range indexes take the nearest end colour, e.g. -3 becomes 0.
            index = Math.Max(0, Math.Min(this.Length - 1, index));
            if (isDefault)
                return this.colors[index];

            // Clipping works on uninverted positions and runs before inversion. With Length 10,
            // range 2..6 and index 8: ClipWhite returns OutsideRangeColor, while any other
            // clipping mode moves the index to 6, which inversion then mirrors to 3.
            if (this.IsClipped && (index < this.clipRange.Start || index > this.clipRange.Stop))
            {
                if (this.ClipMode == ClipMode.ClipWhite)
                    return this.OutsideRangeColor;
                index = index < this.clipRange.Start ? this.clipRange.Start : this.clipRange.Stop;
            }
            if (this.IsInversed)
                index = this.Length - 1 - index;
            return this.colors[index];
        }

        /// <summary>
        /// The first level index with that colour, or -1.
        /// </summary>
        public int FindIndex(uint color)
        {
            // The top byte of the colour is masked off before an exact comparison; the first
            // matching level wins.
            return Array.IndexOf(this.colors, color & 0x00FFFFFF);
        }

        public IColorTable Copy()
        {
            return new ColorTable(this);
        }

        public void SetColors(long[] win32Colors)
        {
            if (win32Colors == null || win32Colors.Length == 0)
                throw new ArgumentException("A colour table needs at least one colour.", nameof(win32Colors));
            // Replaces the array, so Length follows the new colour count.
            this.colors = new uint[win32Colors.Length];
            for (int i = 0; i < win32Colors.Length; i++)
                this.colors[i] = ColorManager.GetIntColor(win32Colors[i]);
        }

        public double[,] Colorbar
        {
            get
            {
                // One row per level: the position from Normalize.FromIndex, then red, green and
                // blue scaled from 0..255 to 0..1.
                var bar = new double[this.Length, 4];
                for (int i = 0; i < this.Length; i++)
                {
                    bar[i, 0] = Normalize.FromIndex(i, this.Length);
                    bar[i, 1] = ColorManager.GetRValue(this.colors[i]) / 255.0;
                    bar[i, 2] = ColorManager.GetGValue(this.colors[i]) / 255.0;
                    bar[i, 3] = ColorManager.GetBValue(this.colors[i]) / 255.0;
                }
                return bar;
            }
            set
            {
                // A null, empty or under-four-column colour bar is ignored and the table is kept.
                if (value == null || value.GetLength(0) == 0 || value.GetLength(1) < 4)
                    return;
                // The table keeps its length; each level takes the colour interpolated between
                // the two colour bar rows around its position.
                int rows = value.GetLength(0);
                for (int i = 0; i < this.Length; i++)
                {
                    double position = Normalize.FromIndex(i, this.Length);
                    int upper = 0;
                    // Scans for the first row whose position is at least the level's position,
                    // stopping at the last row, so rows are expected in ascending position order.
                    while (upper < rows - 1 && value[upper, 0] < position)
                        upper++;
                    int lower = Math.Max(0, upper - 1);
                    double span = value[upper, 0] - value[lower, 0];
                    // A zero span (position at or before the first row, where both rows are row 0)
                    // takes the upper row's colour; the clamp makes positions past the last row
                    // take that row's colour. With rows at 0 (black) and 1 (white), position 0.25
                    // gives t = 0.25 and red = round(63.75) = 64.
                    double t = span > 0 ? (position - value[lower, 0]) / span : 1.0;
                    t = Math.Max(0, Math.Min(1, t));
                    byte r = (byte)Math.Round(255 * (value[lower, 1] + t * (value[upper, 1] - value[lower, 1])));
                    byte g = (byte)Math.Round(255 * (value[lower, 2] + t * (value[upper, 2] - value[lower, 2])));
                    byte b = (byte)Math.Round(255 * (value[lower, 3] + t * (value[upper, 3] - value[lower, 3])));
                    this.colors[i] = ColorManager.GetIntColor(r, g, b);
                }
            }
        }

        public double[,] DefaultColorbar
        {
            // Returns the stored array itself, which copies share, so writes into it reach every
            // table holding it.
            get { return this.defaultColorbar; }
        }
    }
}
