/*
 * Stores an overlay rectangle in normalized coordinates, storing the full unit area as Rect.Empty.
 */
using System.Windows;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public struct OverlayMaskRect
    {
        /// <summary>
        /// A default-constructed struct skips GetRect, so its Rect is the zero rectangle at 0,0 and
        /// not Rect.Empty.
        /// </summary>
        private Rect rect;

        public Rect Rect
        {
            get
            {
                return this.rect;
            }
        }

        public OverlayMaskRect(Rect rect)
        {
            this.rect = GetRect(rect);
        }

        public OverlayMaskRect(double left, double top, double width, double height)
        {
            this.rect = GetRect(left, top, width, height);
        }

        public static Rect GetRect(Rect rect)
        {
            return GetRect(rect.Left, rect.Top, rect.Width, rect.Height);
        }

        /// <summary>
        /// Replaces infinite values, with left and top becoming 0 and width and height becoming 1,
        /// and passes each value through Normalize.Validate. If the results are exactly 0, 0, 1, 1
        /// it returns Rect.Empty. For example, left 0, top 0, infinite width and height 1 becomes
        /// the unit rectangle and so Rect.Empty, provided Validate returns those values unchanged.
        /// </summary>
        public static Rect GetRect(double left, double top, double width, double height)
        {
            if (double.IsInfinity(top))
            {
                top = 0.0;
            }
            if (double.IsInfinity(left))
            {
                left = 0.0;
            }
            if (double.IsInfinity(width))
            {
                width = 1.0;
            }
            if (double.IsInfinity(height))
            {
                height = 1.0;
            }
            left = Normalize.Validate(left);
            top = Normalize.Validate(top);
            width = Normalize.Validate(width);
            height = Normalize.Validate(height);
            if (left == 0.0 && top == 0.0 && width == 1.0 && height == 1.0)
            {
                return Rect.Empty;
            }
            // The WPF Rect constructor throws if the validated width or height is negative.
            return new Rect(left, top, width, height);
        }
    }
}
