using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour {
	/// <summary>
	/// Converts XML color settings into WPF Colors and GraphColors, falling back to a supplied
	/// default for every missing or unparsable value.
	/// </summary>
	static class XmlColor {
		// Note that unlike the other TryGetFromXmlElement methods, in this one the element serves
		// as a placeholder - the element passed in is one level above the actual parsing target,
		// which is just the element's inner text. That may be a bit confusing at first.
		// Note also that the color string can be '#112233' style (as .Net likes it) or any other
		// string the color converter understands.
		// For the cases where we need a fallback value that is not in the settings or where a
		// default is needed prior to loading
		private static Color GetFromXmlElement(XmlElement element, Color def) {
			Color color = Colors.Black;
			return TryGetFromXmlElement(element, out color) ?
				 color : def;
		}

		private static bool TryGetFromXmlElement(XmlElement element, out Color color) {
			color = Colors.Black;
			if (element == null)
				return false;
			// The tag match ignores case, so <Color> and <COLOR> both parse, unlike the
			// case-sensitive search in GetColorArray.
			if (element.Name.ToLower() != "color")
				return false;
			string s = element.InnerText;
			if (string.IsNullOrEmpty(s))
				return false;
			s = s.Trim();
			if (string.IsNullOrEmpty(s))
				return false;
			// A leading '#' takes only the six-digit RGB form, so alpha is always 255; "#80112233"
			// or "#123" return false instead of going to the converter.
			if (s[0] == '#') {
				if (s.Length != 7)
					return false;
				// Convert.ToInt32 with base 16 throws FormatException on a non-hex pair such as
				// "#12GG33", which returns false. Each pair is 00 to FF, so the byte casts
				// cannot truncate.
				int r, g, b;
				try {
					r = Convert.ToInt32(s.Substring(1, 2), 16);
					g = Convert.ToInt32(s.Substring(3, 2), 16);
					b = Convert.ToInt32(s.Substring(5, 2), 16);
				}
				catch (FormatException) {
					return false;
				}
				color = System.Windows.Media.Color.FromRgb((byte)r, (byte)g, (byte)b);
				return true;
			}
			// Now trying to convert from a color string such as "Blue" -
			// this kind of thing is handled by the converter.
			try {
				// The converter is only reached for strings without '#', for example named colors
				// such as "Blue" or "sc#" forms.
				color = (Color)ColorConverter.ConvertFromString(s);
			}
			catch (FormatException) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only direct children are searched, and the name attribute match is case-sensitive. Where
		/// several children share a name, the first wins, and an unparsable first match yields def
		/// without trying later ones.
		/// </summary>
		public static Color GetFirstColorWithName(XmlElement element, string name, Color def) {
			if (element == null)
				return def;
			if (string.IsNullOrEmpty(name))
				return def;
			XmlElement child =
				element.ChildNodes.OfType<XmlElement>()
				.Where(x => x.GetAttribute("name").Equals(name)).FirstOrDefault();
			return child == null ? def : GetFromXmlElement(child, def);
		}

		public static Color[] GetColorArray(XmlElement element, Color[] def) {
			// Caller handles null
			if (element == null)
				return def;
			// GetElementsByTagName searches all descendants, not just children, and matches only
			// the lowercase tag "color".
			XmlNodeList list = element.GetElementsByTagName("color");
			if (list == null)
				return def; // caller handles null
			if (list.Count == 0)
				return def;
			IList<Color> colors = new List<Color>();
			foreach (object o in list) {
				XmlElement el = o as XmlElement; // cast to the XmlElement, returns null if cast is not possible
				if (el != null) {
					Color c = Colors.Black;
					if (TryGetFromXmlElement(el, out c))
						colors.Add(c);
				}
			}
			// Unparsable entries are skipped, so the result can be shorter than the list or even
			// empty; an empty array is returned, not def.
			return colors.ToArray();
		}

		public static GraphColors GraphColorsFromXmlElement(XmlElement element) {
			// Caller handles null
			if (element == null)
				return null;
			// The root name check is case-sensitive, unlike the "color" check.
			if (element.Name != "GraphColors")
				return null;
			Color bgrnd = GetFirstColorWithName(element, "Background", Colors.White);
			Color grid = GetFirstColorWithName(element, "Grid", Colors.Gray);
			Color cursor = GetFirstColorWithName(element, "Cursor", Colors.Blue);
			Color curve = GetFirstColorWithName(element, "Curve", Colors.Red);
			Color reference = GetFirstColorWithName(element, "ReferenceCurve", ColorManager.DefaultReferenceCurveColor);
			Color overlayMask = GetFirstColorWithName(element, "OverlayMask", Colors.CadetBlue);
			Color fill = GetFirstColorWithName(element, "Fill", Colors.Red);
			Color gripper = GetFirstColorWithName(element, "Gripper", Colors.DarkBlue);
			Color gripperFill = GetFirstColorWithName(element, "GripperFill", Colors.Transparent);
			// The first element with name Overlays ...
			XmlElement overlaysElement = element.GetElementsByTagName("Overlays").Cast<XmlElement>().FirstOrDefault();
			// Returns a default color array if the element was not found
			Color[] overlayArray = GetColorArray(overlaysElement,
					new Color[] { Colors.Blue, Colors.DeepSkyBlue, Colors.Green,
						Colors.SlateGray, Colors.Gold, Colors.Tomato, Colors.Purple });
			// Every color has a default, so a GraphColors element with no children still yields a
			// complete scheme.
			return new GraphColors(bgrnd, grid, cursor, curve, reference, overlayMask, fill, gripper, gripperFill, overlayArray);
		}
	}
}
