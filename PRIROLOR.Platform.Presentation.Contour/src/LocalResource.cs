namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Shared drawing resources, and lookup of the library's own resources.
    /// </summary>
    public static class LocalResource
    {
        private static Pen whitePen;

        public static Pen WhitePen
        {
            get
            {
                if (whitePen == null)
                {
                    var pen = new Pen(Brushes.White, 1.0);
                    pen.Freeze();
                    whitePen = pen;
                }
                return whitePen;
            }
        }

        /// <summary>
        /// The application resource of that key, if it is a T.
        /// </summary>
        public static bool TryFind<T>(string key, out T value) where T : class
        {
            value = Application.Current != null ? Application.Current.TryFindResource(key) as T : null;
            return value != null;
        }
    }
}
