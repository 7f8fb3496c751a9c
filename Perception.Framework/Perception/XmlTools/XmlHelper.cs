using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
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

        /// <summary>A font as the font converter writes it (invariant culture).</summary>
        public static XmlNode CreateAndFillElement(XmlDocument xmlDoc, XmlNode parent, string name, Font value)
        {
            return CreateAndFillElement(xmlDoc, parent, name, value == null ? string.Empty : TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(value));
        }

        /// <summary>An image as base64 PNG; no image as empty text.</summary>
        public static XmlNode CreateAndFillElement(XmlDocument xmlDoc, XmlNode parent, string name, Image value)
        {
            string text = string.Empty;
            if (value != null)
            {
                using (var stream = new MemoryStream())
                {
                    value.Save(stream, ImageFormat.Png);
                    text = Convert.ToBase64String(stream.ToArray());
                }
            }
            return CreateAndFillElement(xmlDoc, parent, name, text);
        }

        public static bool ContainsElement(XmlNode parent, string name)
        {
            return GetNode(parent, name) != null;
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

        /// <summary>An image written by CreateAndFillElement; null for empty text, the default when missing or unreadable.</summary>
        public static Image GetElement(XmlNode parent, string name, Image defaultValue)
        {
            XmlNode node = GetNode(parent, name);
            if (node == null)
                return defaultValue;
            if (node.InnerText.Length == 0)
                return null;
            try
            {
                return new Bitmap(new MemoryStream(Convert.FromBase64String(node.InnerText)));
            }
            catch (Exception)
            {
                return defaultValue;
            }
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
