/*
 * Reads and writes the scale and translation held in an element's RenderTransform as a
 * TransformGroup. Each getter and setter first calls GetTransformGroup, which replaces any other
 * transform with a new group of a ScaleTransform followed by a TranslateTransform. Even reading
 * therefore can modify the element. After ResetTransform sets Identity, the next get or set builds
 * a fresh group, so earlier scale and offset values are gone.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    internal static class TransformHelper
    {
        private static TransformGroup GetTransformGroup(UIElement element)
        {
            if (element == null)
                return null;

            // An existing TransformGroup is kept as it is; if it has no ScaleTransform or
            // TranslateTransform, setters do nothing and getters return the defaults.
            if (!(element.RenderTransform is TransformGroup tg))
            {
                tg = new TransformGroup();
                tg.Children.Add(new ScaleTransform());
                tg.Children.Add(new TranslateTransform());
                element.RenderTransform = tg;
                // With the origin at the top-left, the scale center comes only from CenterX and
                // CenterY.
                element.RenderTransformOrigin = new Point(0.0, 0.0);
            }

            return element.RenderTransform as TransformGroup;
        }

        public static void GetScaleTransform(UIElement element, out double scaleX, out double scaleY, out double centerX,
            out double centerY)
        {
            scaleX = 1.0;
            scaleY = 1.0;
            centerX = 0.0;
            centerY = 0.0;
            TransformGroup tg = GetTransformGroup(element);
            if (tg == null)
                return;

            // Only the first ScaleTransform in the group is read or changed.
            var st = tg.Children.FirstOrDefault(t => t is ScaleTransform) as ScaleTransform;
            if (st != null)
            {
                scaleX = st.ScaleX;
                scaleY = st.ScaleY;
                centerX = st.CenterX;
                centerY = st.CenterY;
            }
        }

        public static void SetScaleTransformCenter(UIElement element, double centerX, double centerY)
        {
            TransformGroup tg = GetTransformGroup(element);
            if (tg == null)
                return;

            var st = tg.Children.FirstOrDefault(t => t is ScaleTransform) as ScaleTransform;
            if (st != null)
            {
                st.CenterX = centerX;
                st.CenterY = centerY;
            }
        }

        public static void SetScaleTransformScale(UIElement element, double scaleX, double scaleY)
        {
            TransformGroup tg = GetTransformGroup(element);
            if (tg == null)
                return;

            var st = tg.Children.FirstOrDefault(t => t is ScaleTransform) as ScaleTransform;
            if (st != null)
            {
                st.ScaleX = scaleX;
                st.ScaleY = scaleY;
            }
        }

        public static void GetTranslateTransform(UIElement element, out double offsetX, out double offsetY)
        {
            offsetX = 0;
            offsetY = 0;

            TransformGroup tg = GetTransformGroup(element);
            if (tg == null)
                return;

            var st = tg.Children.FirstOrDefault(t => t is TranslateTransform) as TranslateTransform;
            if (st != null)
            {
                offsetX = st.X;
                offsetY = st.Y;
            }
        }

        public static void SetTranslateTransform(UIElement element, double offsetX, double offsetY)
        {
            TransformGroup tg = GetTransformGroup(element);
            if (tg == null)
                return;

            var st = tg.Children.FirstOrDefault(t => t is TranslateTransform) as TranslateTransform;
            if (st != null)
            {
                st.X = offsetX;
                st.Y = offsetY;
            }
        }

        public static void ResetTransform(UIElement element)
        {
            if (element != null)
                element.RenderTransform = Transform.Identity;
        }

        public static bool GetIsTransformIdentity(UIElement element)
        {
            if (element == null)
                return false;
            if (element.RenderTransform == null)
                return true;
            // The comparison is by reference, so a group whose net effect is identity still
            // returns false.
            return (element.RenderTransform == Transform.Identity);
        }

        /// <summary>
        /// Gets the transform bound of the given element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static Rect GetTransformBound(FrameworkElement element)
        {
            if (element == null)
                return Rect.Empty;
            if (element.RenderTransform == null)
                return Rect.Empty;
            // Scale is applied before translation: a 100 by 50 element scaled by 2 about (0,0) and
            // translated by (10,5) gives Rect(10, 5, 200, 100).
            return element.RenderTransform.TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
        }
    }
}
