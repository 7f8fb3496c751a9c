/*
 * Keeps a WriteableBitmap locked from construction until Dispose, so it belongs in a using block
 * around back-buffer writes. Dispose marks either the given rectangle or the whole bitmap as
 * dirty, then unlocks it.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
{
    class WriteableBitmapLock : IDisposable
    {
        private WriteableBitmap bitmap;
        private readonly Int32Rect? dirtyRect;
        public WriteableBitmapLock(WriteableBitmap bitmap)
        {
            this.bitmap = bitmap;
            this.bitmap.Lock();
        }

        public WriteableBitmapLock(WriteableBitmap bitmap, int x1, int x2, int y1, int y2) : this(bitmap)
        {
            // The bounds are inclusive, so x1 = 2 and x2 = 5 give a width of 4.
            dirtyRect = new Int32Rect(x1, y1, x2 - x1 + 1, y2 - y1 + 1);
        }

        public void Dispose()
        {
            if (bitmap == null)
                return;
            if (dirtyRect.HasValue)
                bitmap.AddDirtyRect(dirtyRect.Value);
            else
            {
                int width = bitmap.PixelWidth;
                int height = bitmap.PixelHeight;
                bitmap.AddDirtyRect(new Int32Rect(0, 0, width, height));
            }
            bitmap.Unlock();
            // Clearing the field makes a second Dispose do nothing.
            bitmap = null;
        }
    }
}
