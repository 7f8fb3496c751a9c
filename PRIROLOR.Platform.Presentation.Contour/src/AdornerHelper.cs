namespace PRIROLOR.Platform.Presentation.Contour
{
        using System.Linq;
    using System.Windows;
    using System.Windows.Documents;

    /// <summary>
    /// Finds the adorners of a type on an element.
    /// </summary>
    public static class AdornerHelper
    {
        /// <summary>
        /// The element's adorners of type T; null when the element has no adorner layer.
        /// </summary>
        public static T[] GetAdorner<T>(UIElement element) where T : Adorner
        {
            if (element == null)
                return null;
            var layer = AdornerLayer.GetAdornerLayer(element);
            if (layer == null)
                return null;
            var adorners = layer.GetAdorners(element);
            return adorners == null ? new T[0] : adorners.OfType<T>().ToArray();
        }
    }
}
