using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

namespace Perception.XmlTools
{
    /// <summary>
    /// Writes values as child elements of a node and reads them back; values are written in the invariant culture.
    /// Element names may be given in tag form ("&lt;Name&gt;").
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>Adds a child element with that name to the parent and returns it.</summary>
        public static XmlNode CreateNode(XmlDocument xmlDoc, XmlNode parent, string name)
        {
            XmlNode node = xmlDoc.CreateElement(ElementName(name));
            parent.AppendChild(node);
            return node;
        }

        /// <summary>Adds a child element with that name holding the value's text.</summary>
        public static XmlNode CreateAndFillElement(XmlDocument xmlDoc, XmlNode parent, string name, object value)
        {
            XmlNode node = CreateNode(xmlDoc, parent, name);
            node.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            return node;
        }

        /// <summary>The first child element with that name; null when there is none.</summary>
        public static XmlNode GetNode(XmlNode parent, string name)
        {
            return parent?.SelectSingleNode(ElementName(name));
        }

        private static string ElementName(string name)
        {
            return name.Trim().TrimStart('<').TrimEnd('>').Trim();
        }

        /// <summary>The value of the child element with that name; the default when it is missing or cannot be read as T.</summary>
        public static T GetElement<T>(XmlNode parent, string name, T defaultValue)
        {
            XmlNode node = GetNode(parent, name);
            if (node == null)
                return defaultValue;
            try
            {
                Type type = typeof(T);
                if (type.IsEnum)
                {
                    double number;
                    if (double.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        return (T)Enum.ToObject(type, (long)number);
                    return (T)Enum.Parse(type, node.InnerText, true);
                }
                return (T)TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.InvariantCulture, node.InnerText);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}
