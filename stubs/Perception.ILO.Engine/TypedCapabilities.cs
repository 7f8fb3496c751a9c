// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): TypedCapabilities, an
// untyped capability read as values of one type (enums from their numbers). A missing capability
// has no values and the type's default as its maximum.
using System;
using System.Collections.Generic;
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine
{
    public class TypedCapabilities<T>
    {
        private readonly ICapability _capability;

        public TypedCapabilities(ICapability capability)
        {
            _capability = capability;
        }

        public T MaximumValue
        {
            get { return _capability?.MaximumValue == null ? default(T) : Convert(_capability.MaximumValue); }
        }

        public List<T> Values
        {
            get
            {
                var values = new List<T>();
                if (_capability?.Values != null)
                {
                    foreach (object value in _capability.Values)
                        values.Add(Convert(value));
                }
                return values;
            }
        }

        private static T Convert(object value)
        {
            if (typeof(T).IsEnum)
                return (T)Enum.ToObject(typeof(T), value);
            return (T)System.Convert.ChangeType(value, typeof(T));
        }
    }
}
