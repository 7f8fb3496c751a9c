/*
 * An attribute for classes that stores a remote topic name and a handler type, both read back
 * unchanged through its properties.
 */
using System;

namespace Perception.RPC_Callback
{
    /// <summary>Names the remote topic a class handles.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RPCGenericItemAttribute : Attribute
    {
        public RPCGenericItemAttribute(string topic, Type handlerType)
        {
            Topic = topic;
            HandlerType = handlerType;
        }

        public string Topic { get; private set; }
        public Type HandlerType { get; private set; }
    }
}
