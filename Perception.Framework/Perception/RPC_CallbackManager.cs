/*
 * Routes remote calls to registered handlers of two kinds. Generic handlers sit in a dictionary
 * keyed by topic, matched ignoring case. Item and command handlers sit in a list and are asked in
 * registration order. Each collection is locked on itself, so registration and lookup can come
 * from different threads. GetItem, SetItem and PerformCommand forward to the first listed handler
 * that supports the request, and give NotSupported when none does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Interfaces;
using PerceptionCommon;

namespace Perception
{
    /// <summary>Keeps the remote command topics by name, for the remote control server.</summary>
    public class RPC_CallbackManager : IRPC_CallbackManager
    {
        private static readonly RPC_CallbackManager s_instance = new RPC_CallbackManager();
        /// <summary>
        /// Ordinal ignore-case comparison makes "Acq" and "ACQ" the same topic.
        /// </summary>
        private readonly Dictionary<string, IRPC_GenericCallbackHandler> _handlers = new Dictionary<string, IRPC_GenericCallbackHandler>(StringComparer.OrdinalIgnoreCase);
        private readonly List<IRPC_CallbackHandler> _itemHandlers = new List<IRPC_CallbackHandler>();

        public static RPC_CallbackManager Instance { get { return s_instance; } }

        public void RegisterHandler(IRPC_GenericCallbackHandler handler)
        {
            // The indexer replaces any handler already under this topic, so the last registration
            // wins.
            lock (_handlers)
                _handlers[handler.Topic] = handler;
        }

        public void UnregisterHandler(IRPC_GenericCallbackHandler handler)
        {
            lock (_handlers)
            {
                IRPC_GenericCallbackHandler registered;
                // A handler is removed only if the one registered under its topic is this very
                // instance. Unregistering a replaced handler therefore leaves its successor in
                // place.
                if (_handlers.TryGetValue(handler.Topic, out registered) && registered == handler)
                    _handlers.Remove(handler.Topic);
            }
        }

        public void RegisterHandler(IRPC_CallbackHandler handler)
        {
            // Adding the same handler again is ignored, so no handler is asked twice.
            lock (_itemHandlers)
                if (!_itemHandlers.Contains(handler))
                    _itemHandlers.Add(handler);
        }

        public void UnregisterHandler(IRPC_CallbackHandler handler)
        {
            lock (_itemHandlers)
                _itemHandlers.Remove(handler);
        }

        /// <summary>Reads a remote item from the handler that serves it.</summary>
        public RPC_CallbackResult GetItem(RPC_CallBackItem item, ref object value)
        {
            // When two handlers support the same item, the one registered first answers.
            IRPC_CallbackHandler handler = FindHandler(h => h.SupportedItems.Contains(item));
            return handler == null ? RPC_CallbackResult.NotSupported : handler.GetItem(item, ref value);
        }

        /// <summary>Writes a remote item to the handler that serves it.</summary>
        public RPC_CallbackResult SetItem(RPC_CallBackItem item, object value)
        {
            IRPC_CallbackHandler handler = FindHandler(h => h.SupportedItems.Contains(item));
            return handler == null ? RPC_CallbackResult.NotSupported : handler.SetItem(item, value);
        }

        /// <summary>Has the handler that serves a remote command perform it.</summary>
        public RPC_CallbackResult PerformCommand(RPC_CallBackCommand command, ref object value)
        {
            IRPC_CallbackHandler handler = FindHandler(h => h.SupportedCommands.Contains(command));
            return handler == null ? RPC_CallbackResult.NotSupported : handler.PerformCommand(command, ref value);
        }

        private IRPC_CallbackHandler FindHandler(Func<IRPC_CallbackHandler, bool> serves)
        {
            // Only the search runs under the lock. The found handler's call runs after the lock is
            // released.
            lock (_itemHandlers)
                return _itemHandlers.FirstOrDefault(serves);
        }

        public IRPC_GenericCallbackHandler GetHandler(string topic)
        {
            lock (_handlers)
            {
                IRPC_GenericCallbackHandler handler;
                return _handlers.TryGetValue(topic, out handler) ? handler : null;
            }
        }
    }
}
