/*
 * Wraps XML attribute name/value pairs as immutable `Attribute` values and reads typed settings
 * back from them. Every factory turns a missing name or value into an empty pair, so a null never
 * comes back from them. `AttributeCollection.Create` reads the first element of an XML string into
 * a read-only list of pairs and returns that element's name and inner XML. The typed `TryParse`
 * overloads all first call the string overload. It rejects absent or empty values before the
 * type-specific parse runs, and on failure the out value keeps its default.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Immutable name/value pair stored as `Item1` and `Item2` of the tuple, so equality and
	/// hashing come from `Tuple` and compare both strings.
	/// </summary>
	public sealed class Attribute : Tuple<string, string>
	{
		private Attribute(string name, string value)
		: base(name, value)
		{
		}

		public static Attribute Empty()
		{
			return new Attribute(null, null);
		}

		/// <summary>
		/// A null or empty name or value gives an empty pair (both parts null), and `IsEmpty` marks
		/// it.
		/// </summary>
		public static Attribute Create(string name, string value)
		{
			if (string.IsNullOrEmpty(name))
			{
				return Attribute.Empty();
			}

			if (string.IsNullOrEmpty(value))
			{
				return Attribute.Empty();
			}

			return new Attribute(name, value);
		}

		public static Attribute Create(string name, object value)
		{
			return Attribute.Create(name, value != null ? value.ToString() : (string)null);
		}

		/// <summary>
		/// Uses the invariant culture, so 1.5 is always written "1.5", matching the invariant parse
		/// in `AttributeCollection.TryParse(string, out float)`.
		/// </summary>
		public static Attribute Create(string name, float value)
		{
			return Attribute.Create(name, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Stores only the type's short `Name`, with no namespace.
		/// </summary>
		public static Attribute Create(string name, Type value)
		{
			return Attribute.Create(name, value.Name);
		}

		public override string ToString()
		{
			return string.Format("{0}='{1}'", this.Name, this.Value);
		}

		public bool IsEmpty
		{
			get
			{
				if (string.IsNullOrEmpty(this.Name))
				{
					return true;
				}

				if (string.IsNullOrEmpty(this.Value))
				{
					return true;
				}

				return false;
			}
		}

		public string Name
		{
			get
			{
				return this.Item1;
			}
		}

		public string Value
		{
			get
			{
				return this.Item2;
			}
		}

		public XAttribute ToXAttribute()
		{
			// A null `Value` is written as an empty string.
			return new XAttribute(this.Name, this.Value ?? string.Empty);
		}
	}

	internal class AttributeCollection : ReadOnlyCollection<Attribute>
	{
		public AttributeCollection(System.Collections.Generic.IEnumerable<Attribute> attributes)
		: base(attributes.ToList())
		{
		}

		/// <summary>
		/// Reads only the first node of `xml`, so the element must come first in the string.
		/// </summary>
		public static AttributeCollection Create(string xml, out string innerXml, out string localName)
		{
			innerXml = null;
			localName = null;

			var list = new System.Collections.Generic.List<Attribute>();

			using (var reader = new System.IO.StringReader(xml))
			{
				using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings()))
				{
					xmlReader.Read();

					localName = xmlReader.LocalName;

					if (xmlReader.HasAttributes == true)
					{
						while (xmlReader.MoveToNextAttribute() == true)
						{
							// An attribute whose value is empty becomes an empty pair in the list.
							list.Add(Attribute.Create(xmlReader.Name, xmlReader.Value));
						}
					}

					// `MoveToNextAttribute` leaves the reader on the last attribute, and
					// `ReadInnerXml` there would return that attribute's value instead of the
					// element's content.
					xmlReader.MoveToElement();

					innerXml = xmlReader.ReadInnerXml();
				}
			}

			return new AttributeCollection(list);
		}

		/// <summary>
		/// Base lookup for every typed overload: it takes the first attribute with exactly this
		/// name and fails when none exists or its value is empty.
		/// </summary>
		public bool TryParse(string name, out string value)
		{
			value = null;

			var attribute = this.FirstOrDefault(x => x.Name == name);

			if (attribute == null)
			{
				return false;
			}

			if (string.IsNullOrEmpty(attribute.Value))
			{
				return false;
			}

			value = attribute.Value;

			return true;
		}

		public bool TryParse(string name, out float value)
		{
			value = float.NaN;

			if (this.TryParse(name, out string data) == false)
			{
				return false;
			}

			// Invariant culture, so values written by `Attribute.Create(string, float)`
			// round-trip.
			if (float.TryParse(data, NumberStyles.Float, CultureInfo.InvariantCulture, out float temp) == false)
			{
				return false;
			}

			value = temp;

			return true;
		}

		public bool TryParse(string name, out int value)
		{
			value = 0;

			if (this.TryParse(name, out string data) == false)
			{
				return false;
			}

			// Unlike the float overload, this parse uses the current culture.
			if (int.TryParse(data, out int temp) == false)
			{
				return false;
			}

			value = temp;

			return true;
		}

		public bool TryParse(string name, out bool value)
		{
			value = false;

			if (this.TryParse(name, out string data) == false)
			{
				return false;
			}

			if (bool.TryParse(data, out bool temp) == false)
			{
				return false;
			}

			value = temp;

			return true;
		}

		public bool TryParse<TEnum>(string name, out TEnum value) where TEnum : struct
		{
			value = default;

			if (this.TryParse(name, out string data) == false)
			{
				return false;
			}

			// Accepts a member name, matched case-sensitively, or a numeric string.
			if (Enum.TryParse<TEnum>(data, out TEnum temp) == false)
			{
				return false;
			}

			value = temp;

			return true;
		}
	}
}
