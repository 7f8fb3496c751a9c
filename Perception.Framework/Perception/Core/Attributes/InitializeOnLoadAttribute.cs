using System;

namespace Perception.Core.Attributes
{
    /// <summary>Names a type whose static constructor runs as soon as its assembly is loaded.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class InitializeOnLoadAttribute : Attribute
    {
        public InitializeOnLoadAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }
}
