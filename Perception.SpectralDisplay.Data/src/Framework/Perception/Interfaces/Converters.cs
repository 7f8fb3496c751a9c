using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using Color = System.Windows.Media.Color;

namespace Perception.Interfaces
{
    /// <summary>
    /// Turns stored texts and bitmaps into the WPF values the displays use.
    /// </summary>
    public static class Converters
    {
        /// <summary>
        /// The colour a text such as "#FF102030" or "Red" names; black for anything else.
        /// </summary>
        public static Color ColorFromString(string text)
        {
            try
            {
                object color = System.Windows.Media.ColorConverter.ConvertFromString(text);
                return color is Color ? (Color)color : System.Windows.Media.Colors.Black;
            }
            catch (FormatException)
            {
                return System.Windows.Media.Colors.Black;
            }
            catch (NullReferenceException)
            {
                return System.Windows.Media.Colors.Black;
            }
        }

        /// <summary>
        /// The bitmap as a frozen WPF image (PNG coded, so transparency is kept); null for null.
        /// </summary>
        public static BitmapSource ConvertBitmap(this Bitmap bitmap)
        {
            if (bitmap == null)
                return null;
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                var image = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                image.Freeze();
                return image;
            }
        }
    }
}
