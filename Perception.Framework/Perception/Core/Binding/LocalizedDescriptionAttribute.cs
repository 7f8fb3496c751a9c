/*
 * Supplies a description looked up, each time it is read, as a static string property of a
 * resource type, with the resource name itself as the fallback text.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace Perception.Core.Binding
{
    /// <summary>
    /// A description read from a resource class: the named string property of the given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly string _resourceName;
        private readonly Type _resourceType;

        public LocalizedDescriptionAttribute(string resourceName, Type resourceType)
        {
            _resourceName = resourceName;
            _resourceType = resourceType;
        }

        public override string Description
        {
            get
            {
                // Public and non-public static properties both qualify; a null resource type
                // leaves the property null.
                PropertyInfo property = _resourceType?.GetProperty(_resourceName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                // A missing property, or a value that is null or not a string, falls back to the
                // resource name.
                return property?.GetValue(null) as string ?? _resourceName;
            }
        }
    }
}
