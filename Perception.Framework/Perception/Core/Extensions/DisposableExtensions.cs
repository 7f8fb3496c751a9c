using System;
using System.Collections;
using System.Collections.Generic;

namespace Perception.Core.Extensions
{
    public static class DisposableExtensions
    {
        /// <summary>
        /// Disposes every item that is disposable, over a copy of the list; the items stay in it.
        /// </summary>
        public static void Dispose<T>(this IEnumerable<T> items)
        {
            if (items == null)
                return;
            foreach (T item in new List<T>(items))
                (item as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Disposes every disposable item of a collection, then the collection itself if it is
        /// disposable.
        /// </summary>
        public static void Dispose(this IEnumerable items)
        {
            if (items == null)
                return;
            var list = new List<object>();
            foreach (object item in items)
                list.Add(item);
            foreach (object item in list)
                (item as IDisposable)?.Dispose();
            (items as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Disposes an object whose class implements IDisposable explicitly.
        /// </summary>
        /// <summary>
        /// Disposes the object if it is disposable.
        /// </summary>
        public static void Dispose(this object item)
        {
            (item as IDisposable)?.Dispose();
        }

        public static void Dispose(this IDisposable disposable)
        {
            disposable?.Dispose();
        }

        /// <summary>
        /// Disposes an object whose class implements IDisposable explicitly and is also a list: the object itself.
        /// </summary>
        public static void Dispose<T>(this T disposable) where T : class, IDisposable
        {
            disposable?.Dispose();
        }
    }
}
