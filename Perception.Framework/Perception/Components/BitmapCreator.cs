using System.Drawing;
using System.Drawing.Imaging;

namespace Perception.Components
{
    /// <summary>Makes faded copies of images (e.g. a disabled look): a clear bitmap, an alpha matrix, and drawing through it.</summary>
    public static class BitmapCreator
    {
        /// <summary>A transparent bitmap of the image's size at the resolution (dots per inch).</summary>
        public static Bitmap CreateClearBitmap(Image image, float resolution)
        {
            var bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            bitmap.SetResolution(resolution, resolution);
            return bitmap;
        }

        /// <summary>Attributes that draw with the opacity (0 transparent .. 255 opaque).</summary>
        public static ImageAttributes CreateTransparencyAttributes(int alpha)
        {
            var matrix = new ColorMatrix { Matrix33 = alpha / 255f };
            var attributes = new ImageAttributes();
            attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            return attributes;
        }

        /// <summary>Draws the image over the whole bitmap through the attributes.</summary>
        public static void TransformBitmap(Image image, Bitmap bitmap, ImageAttributes attributes)
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
                graphics.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
        }
    }
}
