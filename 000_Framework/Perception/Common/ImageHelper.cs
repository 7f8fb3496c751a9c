using System.Drawing;

namespace Perception.Common
{
    /// <summary>
    /// Image conversions for the program's dialogs.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>The icon drawn as an image of that size.</summary>
        public static Image GetResizedImageFromIcon(Icon icon, int width, int height)
        {
            var bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
                graphics.DrawIcon(icon, new Rectangle(0, 0, width, height));
            return bitmap;
        }
    }
}
