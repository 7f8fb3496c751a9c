/*
 * Serves generic remote requests. The topic selects a handler from the callback manager, and the
 * request names a public or non-public instance method on that handler, found by reflection. The
 * method runs only when it is marked [RPCGeneric(Get)], and the value it writes to its single out
 * parameter becomes the result.
 */
using System;
using System.Reflection;
using Perception.Interfaces;
using PerceptionCommon;

namespace Perception.RPC_Callback
{
    /// <summary>
    /// Answers remote requests "Topic.Method": the topic's handler method marked [RPCGeneric(Get)] with that name
    /// is called and its out value returned.
    /// </summary>
    public class GenericRPCController : IDisposable
    {
        private IRPC_GenericCallbackManager _manager;

        public GenericRPCController(IRPC_GenericCallbackManager manager)
        {
            _manager = manager;
        }

        public RPC_CallbackResult ExecuteRequest(string topic, string request, out string result)
        {
            result = null;
            // No manager (as after Dispose) or an unknown topic gives InvalidArgument. A handler
            // that lacks the method or the Get mark gives NotSupported.
            IRPC_GenericCallbackHandler handler = _manager == null ? null : _manager.GetHandler(topic);
            if (handler == null)
                return RPC_CallbackResult.InvalidArgument;
            MethodInfo method = handler.GetType().GetMethod(request, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var attribute = method == null ? null : (RPCGenericAttribute)Attribute.GetCustomAttribute(method, typeof(RPCGenericAttribute));
            if (attribute == null || attribute.MethodType != RPCMethodType.Get)
                return RPC_CallbackResult.NotSupported;
            // The one-element array carries the out parameter, and Invoke writes the value back
            // into arguments[0]. The method must take exactly one parameter and return
            // RPC_CallbackResult, or Invoke or the cast throws.
            var arguments = new object[1];
            var callResult = (RPC_CallbackResult)method.Invoke(handler, arguments);
            // An out value that is not a string gives null.
            result = arguments[0] as string;
            return callResult;
        }

        public void Dispose()
        {
            _manager = null;
        }
    }
}
