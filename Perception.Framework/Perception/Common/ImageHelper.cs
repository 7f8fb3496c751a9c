using System.Drawing;

namespace Perception.Common
{
    /// <summary>Image conversions.</summary>
    public static class ImageHelper
    {
        /// <summary>The icon drawn as a new image of the given size; the caller disposes it.</summary>
        public static Image GetResizedImageFromIcon(Icon icon, int width, int height)
        {
            var image = new Bitmap(width, height);
            if (icon == null)
                return image;
            using (var graphics = Graphics.FromImage(image))
                graphics.DrawIcon(icon, new Rectangle(0, 0, width, height));
            return image;
        }
    }
}
