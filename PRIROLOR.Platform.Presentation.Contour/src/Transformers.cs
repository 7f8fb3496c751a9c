namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Collections.Concurrent;

    /// <summary>
    /// The registry of transforms by name; transform parameters register their transform once.
    /// </summary>
    public static class Transformers
    {
        private static readonly ConcurrentDictionary<string, IDataTransform> transforms = new ConcurrentDictionary<string, IDataTransform>();

        /// <summary>
        /// Registers the transform under its name; a second one of the same name replaces it.
        /// </summary>
        public static void Register(IDataTransform transform)
        {
            if (transform == null || string.IsNullOrEmpty(transform.Name))
                return;
            transforms[transform.Name] = transform;
        }

        /// <summary>
        /// The transform of that name if it is a T, else null.
        /// </summary>
        public static T GetTransform<T>(string name) where T : class, IDataTransform
        {
            IDataTransform transform;
            if (string.IsNullOrEmpty(name) || !transforms.TryGetValue(name, out transform))
                return null;
            return transform as T;
        }
    }
}
