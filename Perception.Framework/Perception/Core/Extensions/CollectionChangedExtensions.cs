/*
 * Attaches and detaches collection-change handlers so that each handler is subscribed at most once
 * per source; a null source or handler does nothing.
 */
using System.Collections.Specialized;

namespace Perception.Core.Extensions
{
    /// <summary>
    /// Hooks collection change handlers once.
    /// </summary>
    public static class CollectionChangedExtensions
    {
        public static void HookCollectionChanged(this INotifyCollectionChanged source, NotifyCollectionChangedEventHandler handler)
        {
            if (source == null || handler == null)
                return;
            // Removing before adding makes repeated hooks harmless: hooking twice leaves one
            // subscription, which one unhook detaches.
            source.CollectionChanged -= handler;
            source.CollectionChanged += handler;
        }

        public static void UnhookCollectionChanged(this INotifyCollectionChanged source, NotifyCollectionChangedEventHandler handler)
        {
            if (source == null || handler == null)
                return;
            source.CollectionChanged -= handler;
        }
    }
}
