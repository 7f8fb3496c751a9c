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

        /// <summary>
        /// The display text of the value: the description of the member of that value that has one
        /// (of several names of one value, the one described), else its name.
        /// </summary>
        public string Convert(T value)
        {
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (!value.Equals(field.GetValue(null)))
                    continue;
                var description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (description != null && !string.IsNullOrEmpty(description.Description))
                    return description.Description;
            }
            return Enum.GetName(typeof(T), value) ?? value.ToString();
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is T)
                return Convert((T)value);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
