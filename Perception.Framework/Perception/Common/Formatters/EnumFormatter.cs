using System;
using System.Resources;

namespace Perception.Common.Formatters
{
    /// <summary>Shows an enumeration value by its text in a resource set (named by the value), else by its name.</summary>
    public class EnumFormatter<T> : IEditFormatter where T : struct
    {
        private readonly ResourceManager _resources;

        public EnumFormatter(ResourceManager resources)
        {
            _resources = resources;
        }

        public string Format(object value)
        {
            if (!(value is T))
                return Convert.ToString(value);
            string name = value.ToString();
            return (_resources == null ? null : _resources.GetString(name)) ?? name;
        }
    }
}
