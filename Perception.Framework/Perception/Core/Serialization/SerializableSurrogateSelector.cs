using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Perception.Core.Serialization
{
    /// <summary>
    /// Lets the binary formatter store objects that implement ISerializable without being marked [Serializable]
    /// (the sheets: user controls that store their own state): GetObjectData writes them, their
    /// (SerializationInfo, StreamingContext) constructor makes them again.
    /// </summary>
    public class SerializableSurrogateSelector : SurrogateSelector
    {
        private readonly Surrogate _surrogate = new Surrogate();

        public override ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
        {
            if (!type.IsSerializable && typeof(ISerializable).IsAssignableFrom(type))
            {
                selector = this;
                return _surrogate;
            }
            return base.GetSurrogate(type, context, out selector);
        }

        private class Surrogate : ISerializationSurrogate
        {
            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
            {
                ((ISerializable)obj).GetObjectData(info, context);
            }

            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
            {
                ConstructorInfo constructor = obj.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, new[] { typeof(SerializationInfo), typeof(StreamingContext) }, null);
                if (constructor == null)
                    throw new SerializationException(obj.GetType() + " has no deserialization constructor");
                return constructor.Invoke(new object[] { info, context });
            }
        }
    }
}
