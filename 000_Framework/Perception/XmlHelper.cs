using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Perception
{
    /// <summary>Child nodes and typed child elements of the program's XML setup files (values in invariant culture).</summary>
    public static class XmlHelper
    {
        public static XmlNode CreateNode(XmlDocument doc, XmlNode parent, string name)
        {
            XmlNode node = doc.CreateElement(name);
            parent.AppendChild(node);
            return node;
        }

        public static XmlNode GetNode(XmlNode parent, string name)
        {
            return parent == null ? null : parent.SelectSingleNode(name);
        }

        public static bool ContainsElement(XmlNode parent, string name)
        {
            return GetNode(parent, name) != null;
        }

        public static void CreateAndFillElement(XmlDocument doc, XmlNode parent, string name, string value)
        {
            CreateNode(doc, parent, name).InnerText = value ?? string.Empty;
        }

        public static void CreateAndFillElement(XmlDocument doc, XmlNode parent, string name, double value)
        {
            CreateAndFillElement(doc, parent, name, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void CreateAndFillElement(XmlDocument doc, XmlNode parent, string name, int value)
        {
            CreateAndFillElement(doc, parent, name, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void CreateAndFillElement(XmlDocument doc, XmlNode parent, string name, bool value)
        {
            CreateAndFillElement(doc, parent, name, value ? "true" : "false");
        }

        public static void CreateAndFillElement(XmlDocument doc, XmlNode parent, string name, object value)
        {
            if (value is bool)
                CreateAndFillElement(doc, parent, name, (bool)value);
            else
                CreateAndFillElement(doc, parent, name, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public static void CreateAndFillElement(XmlDocument doc, XmlNode parent, string name, Font value)
        {
            CreateAndFillElement(doc, parent, name, value == null ? string.Empty : TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(value));
        }

        public static void CreateAndFillElement(XmlDocument doc, XmlNode parent, string name, Color value)
        {
            CreateAndFillElement(doc, parent, name, value.ToArgb());
        }

        /// <summary>An image is kept as base64 PNG; no image as empty text.</summary>
        public static void CreateAndFillElement(XmlDocument doc, XmlNode parent, string name, Image value)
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
            CreateAndFillElement(doc, parent, name, text);
        }

        private static string GetText(XmlNode parent, string name)
        {
            XmlNode node = GetNode(parent, name);
            return node == null ? null : node.InnerText;
        }

        public static string GetElement(XmlNode parent, string name, string defaultValue)
        {
            return GetText(parent, name) ?? defaultValue;
        }

        public static double GetElement(XmlNode parent, string name, double defaultValue)
        {
            double value;
            return double.TryParse(GetText(parent, name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>Whole numbers were written as doubles too; they are read back either way.</summary>
        public static int GetElement(XmlNode parent, string name, int defaultValue)
        {
            double value = GetElement(parent, name, double.NaN);
            return double.IsNaN(value) ? defaultValue : (int)value;
        }

        public static bool GetElement(XmlNode parent, string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetText(parent, name), out value) ? value : defaultValue;
        }

        public static Color GetElement(XmlNode parent, string name, Color defaultValue)
        {
            int value;
            return int.TryParse(GetText(parent, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? Color.FromArgb(value) : defaultValue;
        }

        public static Font GetElement(XmlNode parent, string name, Font defaultValue)
        {
            string text = GetText(parent, name);
            if (string.IsNullOrEmpty(text))
                return defaultValue;
            try
            {
                return (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(text);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static Image GetElement(XmlNode parent, string name, Image defaultValue)
        {
            string text = GetText(parent, name);
            if (text == null)
                return defaultValue;
            if (text.Length == 0)
                return null;
            try
            {
                return new Bitmap(new MemoryStream(Convert.FromBase64String(text)));
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}
