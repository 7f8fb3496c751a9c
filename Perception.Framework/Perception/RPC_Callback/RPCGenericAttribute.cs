using System;

namespace Perception.RPC_Callback
{
    /// <summary>Marks a method of a remote topic handler that remote calls reach by its name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RPCGenericAttribute : Attribute
    {
        public RPCGenericAttribute(RPCMethodType methodType)
        {
            MethodType = methodType;
        }

        public RPCMethodType MethodType { get; private set; }
    }
}
