/*
 * Thread-safe map from property names to values, built on ConcurrentDictionary, that can be filled
 * from XML and written back to it. Reading takes one child element per entry, named after the key,
 * whose type attribute selects one of five parsers. Writing emits the same shape with the value's
 * runtime type name and invariant-culture text. Types other than String, Boolean, Int32, Single
 * and Double are written but skipped when read back. A null or empty name is ignored or answered
 * with false by each IPropertyMap member.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
    internal class InternalPropertyMap : ConcurrentDictionary<string, object>, IPropertyMap, ICloneable, IDisposable, IXmlPersist
    {
        private bool disposed;

        public static IPropertyMap Create()
        {
            return new InternalPropertyMap();
        }

        public static IPropertyMap Create(XElement xElement)
        {
            return new InternalPropertyMap(xElement);
        }

        /// <summary>
        /// Copies the entries of another map; reference-type values are shared with it, not cloned.
        /// </summary>
        private InternalPropertyMap(InternalPropertyMap other) : base(other)
        {
        }

        private InternalPropertyMap()
        {
        }

        private InternalPropertyMap(XElement xElement)
        {
            // A null element yields an empty map.
            if (xElement == null) return;
            foreach (XElement element in xElement.Elements())
            {
                string type = element.Attribute("type")?.Value;
                if (string.IsNullOrEmpty(type)) continue;

                string name = element.Name.LocalName;
                if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(name)) continue;

                string value = element.Value;

                // Elements with an unknown type or an unparsable value are skipped. Because TryAdd
                // keeps the first entry, a repeated element name keeps its first value. Int32 is
                // parsed with the current culture, while Single and Double use the invariant
                // culture.
                switch (type)
                {
                    case "String":
                        TryAdd(name, value);
                        break;

                    case "Boolean":
                        if (!bool.TryParse(value, out bool b))
                            continue;
                        TryAdd(name, b);
                        break;

                    case "Int32":
                        if (!int.TryParse(value, out int i))
                            continue;
                        TryAdd(name, i);
                        break;

                    case "Single":
                        if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                            continue;
                        TryAdd(name, f);
                        break;

                    case "Double":
                        if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                            continue;
                        TryAdd(name, d);
                        break;
                }
            }
        }

        bool IPropertyMap.GetValue(string name, out object propertyValue)
        {
            propertyValue = null;

            if (string.IsNullOrEmpty(name))
                return false;

            return TryGetValue(name, out propertyValue);
        }

        /// <summary>
        /// Succeeds only for a non-null stored value that is either a reference-type instance
        /// assignable to T or a value-type instance whose runtime type is exactly T. So a stored
        /// Int32 read as double, int? or object returns false with default(T).
        /// </summary>
        bool IPropertyMap.GetValue<T>(string name, out T propertyValue)
        {
            propertyValue = default(T);

            // try to get
            if (!((IPropertyMap) this).GetValue(name, out object value))
                return false;

            if (value == null)
                return false;

            // we have something here, but we dont know if its the right type
            Type valueType = value.GetType();

            // try a base class as T
            if (valueType.IsClass && value is T)
            {
                propertyValue = (T) value;
                return true;
            }

            // try an equal value type
            if (valueType != typeof(T))
                return false;

            propertyValue = (T) value;
            return true;
        }

        void IPropertyMap.SetValue(string name, object newValue)
        {
            if (string.IsNullOrEmpty(name))
                return;

            // overwrite if exists
            AddOrUpdate(name, newValue, (key, oldValue) => { return newValue; });
        }

        void IPropertyMap.Remove(string name)
        {
            if (string.IsNullOrEmpty(name))
                return;

            TryRemove(name, out object value);
        }

        bool IPropertyMap.Contains(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;

            return ContainsKey(name);
        }

        public object Clone()
        {
            return new InternalPropertyMap(this);
        }

        public void Dispose()
        {
            if (disposed)
                return;

            Clear();

            disposed = true;
        }

        string IXmlPersist.ToXml()
        {
            XElement xElement = new XElement("PropertyMap");

            // write the name and type of all key-value pairs. the writing uses the toString() method
            foreach (KeyValuePair<string, object> kvp in this)
            {
                // Re-reads the entry so that a key removed by another thread during enumeration is
                // skipped.
                if (!TryGetValue(kvp.Key, out object value))
                    continue;

                if (value == null)
                    continue;

                // The key becomes the element name, so a key that is not a valid XML name makes
                // this constructor throw.
                XElement element = new XElement(kvp.Key, new XAttribute("type", value.GetType().Name));

                // Values that persist themselves and produce XML get it nested as a child element;
                // the rest are formatted as invariant text, e.g. 1.5 rather than a
                // culture-specific 1,5.
                if (value is IXmlPersist xmlPersist && xmlPersist.TryToXml(out XElement xml))
                    element.Add(xml);
                else
                    element.Value = string.Format(CultureInfo.InvariantCulture, "{0}", kvp.Value);

                xElement.Add(element);
            }

            return xElement.ToString();
        }
    }
}
