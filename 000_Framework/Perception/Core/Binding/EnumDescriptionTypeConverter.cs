using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Perception.Core.Binding
{
    /// <summary>
    /// Shows the members of the enum T by their [Description] (or [LocalizedDescription]) text,
    /// falling back to the member's name.
    /// </summary>
    public class EnumDescriptionTypeConverter<T> : EnumConverter where T : struct
    {
        public EnumDescriptionTypeConverter()
            : base(typeof(T))
        {
        }

        /// <summary>The display text of the value.</summary>
        public string Convert(T value)
        {
            string name = Enum.GetName(typeof(T), value);
            if (name == null)
                return value.ToString();
            FieldInfo field = typeof(T).GetField(name);
            var description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description == null || string.IsNullOrEmpty(description.Description) ? name : description.Description;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is T)
                return Convert((T)value);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
