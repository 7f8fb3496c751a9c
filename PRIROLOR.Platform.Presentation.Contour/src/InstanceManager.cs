namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Keeps weak references to the controls made, to count them, give each a serial number and
    /// find the other live instances of a type.
    /// </summary>
    public static class InstanceManager
    {
        private static readonly object sync = new object();
        private static readonly List<WeakReference> instances = new List<WeakReference>();
        private static int increment;

        /// <summary>
        /// Registers the instance and returns its serial number (1, 2, ...).
        /// </summary>
        public static int GetInstanceIncrement(object instance)
        {
            lock (sync)
            {
                instances.RemoveAll(x => !x.IsAlive);
                instances.Add(new WeakReference(instance));
                return ++increment;
            }
        }

        public static int GetRegisteredInstanceCount<T>()
        {
            return GetRegisteredInstances<T>(null).Count();
        }

        /// <summary>
        /// The live registered instances of type T, except the one given.
        /// </summary>
        public static IEnumerable<T> GetRegisteredInstances<T>(object except)
        {
            lock (sync)
            {
                return instances.Select(x => x.Target).OfType<T>().Where(x => !ReferenceEquals(x, except)).ToList();
            }
        }
    }
}
