using System;
using System.Collections.Generic;
using Perception.Interfaces;

namespace Perception
{
    /// <summary>Keeps the remote command topics by name, for the remote control server.</summary>
    public class RPC_CallbackManager : IRPC_CallbackManager
    {
        private static readonly RPC_CallbackManager s_instance = new RPC_CallbackManager();
        private readonly Dictionary<string, IRPC_GenericCallbackHandler> _handlers = new Dictionary<string, IRPC_GenericCallbackHandler>(StringComparer.OrdinalIgnoreCase);

        public static RPC_CallbackManager Instance { get { return s_instance; } }

        public void RegisterHandler(IRPC_GenericCallbackHandler handler)
        {
            lock (_handlers)
                _handlers[handler.Topic] = handler;
        }

        public void UnregisterHandler(IRPC_GenericCallbackHandler handler)
        {
            lock (_handlers)
            {
                IRPC_GenericCallbackHandler registered;
                if (_handlers.TryGetValue(handler.Topic, out registered) && registered == handler)
                    _handlers.Remove(handler.Topic);
            }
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
