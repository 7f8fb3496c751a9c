using System.Drawing;
using System.Windows.Media.Imaging;
using Perception.Interfaces;

namespace Perception.Controls.Generic
{
    /// <summary>
    /// Converts Windows Forms bitmaps for WPF.
    /// </summary>
    public static class BitmapConversion
    {
        /// <summary>
        /// The bitmap through a PNG stream, so its alpha channel is kept.
        /// </summary>
        public static BitmapSource ToWpfBitmapWithPngStream(Bitmap bitmap)
        {
            return bitmap.ConvertBitmap();
        }
    }
}
